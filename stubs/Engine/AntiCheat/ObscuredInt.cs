// Stand-in for the Anti-Cheat Toolkit's ObscuredInt: an int kept XOR-obscured in memory.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt : System.IEquatable<ObscuredInt>, System.IFormattable
	{
		private static int cryptoKey;

		// Each value remembers the key it was obscured with, so a later key change keeps it readable.
		// The default struct (key 0, hidden 0) stands for 0.
		private int currentKey;
		private int hiddenValue;

		private ObscuredInt(int value)
		{
			currentKey = cryptoKey;
			hiddenValue = value ^ currentKey;
		}

		/// <summary>Sets the key used to obscure values created from now on (and read by SetEncrypted).</summary>
		public static void SetNewCryptoKey(int newKey)
		{
			cryptoKey = newKey;
		}

		private static int Decrypt(int value, int key)
		{
			return value ^ key;
		}

		/// <summary>Takes a value obscured with the current crypto key (as EncryptedReader reads it).</summary>
		public void SetEncrypted(int encrypted)
		{
			currentKey = cryptoKey;
			hiddenValue = encrypted;
		}

		private int InternalDecrypt()
		{
			return Decrypt(hiddenValue, currentKey);
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.InternalDecrypt();
		}

		public static ObscuredInt operator ++(ObscuredInt input)
		{
			return new ObscuredInt(input.InternalDecrypt() + 1);
		}

		public static ObscuredInt operator --(ObscuredInt input)
		{
			return new ObscuredInt(input.InternalDecrypt() - 1);
		}

		public bool Equals(ObscuredInt other)
		{
			return InternalDecrypt() == other.InternalDecrypt();
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredInt && Equals((ObscuredInt)obj);
		}

		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}

		public string ToString(string format, System.IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}
	}
}
