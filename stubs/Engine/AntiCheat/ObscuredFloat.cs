// Stand-in for the Anti-Cheat Toolkit's ObscuredFloat: a float kept XOR-obscured in memory; the bits of the
// float are obscured as an int, which is also the encrypted form (SetEncrypted).
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredFloat : System.IEquatable<ObscuredFloat>, System.IFormattable
	{
		private static int cryptoKey;

		// The default struct (key 0, hidden 0) stands for 0f, whose bits are 0.
		private int currentKey;
		private int hiddenValue;

		private ObscuredFloat(float value)
		{
			currentKey = cryptoKey;
			hiddenValue = Encrypt(value, currentKey);
		}

		/// <summary>Sets the key used to obscure values created from now on (and read by SetEncrypted).</summary>
		public static void SetNewCryptoKey(int newKey)
		{
			cryptoKey = newKey;
		}

		private static int Encrypt(float value, int key)
		{
			return System.BitConverter.SingleToInt32Bits(value) ^ key;
		}

		private static float Decrypt(int value, int key)
		{
			return System.BitConverter.Int32BitsToSingle(value ^ key);
		}

		/// <summary>Takes a value obscured with the current crypto key (as EncryptedReader reads it).</summary>
		public void SetEncrypted(int encrypted)
		{
			currentKey = cryptoKey;
			hiddenValue = encrypted;
		}

		private float InternalDecrypt()
		{
			return Decrypt(hiddenValue, currentKey);
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat value)
		{
			return value.InternalDecrypt();
		}

		public bool Equals(ObscuredFloat other)
		{
			return InternalDecrypt().Equals(other.InternalDecrypt());
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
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
