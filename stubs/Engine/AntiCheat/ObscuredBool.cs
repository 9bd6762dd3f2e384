// Stand-in for the Anti-Cheat Toolkit's ObscuredBool: a bool kept XOR-obscured in memory.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredBool : System.IEquatable<ObscuredBool>
	{
		private const byte DefaultKey = 215;
		private static byte cryptoKey = DefaultKey;

		// A value made by the conversion always has a non-zero key; the default struct (key 0) stands for false.
		private byte currentKey;
		private int hiddenValue;

		private ObscuredBool(bool value)
		{
			currentKey = cryptoKey;
			hiddenValue = (value ? 213 : 181) ^ currentKey;
		}

		private bool InternalDecrypt()
		{
			return currentKey != 0 && (hiddenValue ^ currentKey) == 213;
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool value)
		{
			return value.InternalDecrypt();
		}

		public bool Equals(ObscuredBool other)
		{
			return InternalDecrypt() == other.InternalDecrypt();
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredBool && Equals((ObscuredBool)obj);
		}

		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}
	}
}
