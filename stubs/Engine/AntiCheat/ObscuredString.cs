// Stand-in for the Anti-Cheat Toolkit's ObscuredString: a string whose characters are kept XOR-obscured in memory
// with a key string.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString
	{
		private static string cryptoKey = "";

		private readonly string currentKey;
		private readonly char[] hiddenValue;

		private ObscuredString(string value)
		{
			currentKey = cryptoKey;
			hiddenValue = Crypt(value, currentKey);
		}

		/// <summary>Sets the key used to obscure strings created from now on.</summary>
		public static void SetNewCryptoKey(string newKey)
		{
			cryptoKey = newKey;
		}

		// XOR with the key repeated over the string; applying it twice gives the original back.
		private static char[] Crypt(string value, string key)
		{
			char[] result = new char[value.Length];
			for (int i = 0; i < value.Length; i++)
			{
				result[i] = key.Length == 0 ? value[i] : (char)(value[i] ^ key[i % key.Length]);
			}
			return result;
		}

		private string InternalDecrypt()
		{
			return new string(Crypt(new string(hiddenValue), currentKey));
		}

		public static implicit operator ObscuredString(string value)
		{
			return value == null ? null : new ObscuredString(value);
		}

		public static implicit operator string(ObscuredString value)
		{
			return value == null ? null : value.InternalDecrypt();
		}

		public override bool Equals(object obj)
		{
			ObscuredString other = obj as ObscuredString;
			return other != null && InternalDecrypt() == other.InternalDecrypt();
		}

		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		public override string ToString()
		{
			return InternalDecrypt();
		}
	}
}
