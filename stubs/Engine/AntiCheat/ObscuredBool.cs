// Stand-in for the Anti-Cheat Toolkit's ObscuredBool: a bool value type (the game sets no key for it).
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredBool : System.IEquatable<ObscuredBool>
	{
		// the game sets no key for bools, so the value is kept as it is; the default struct stands for false
		private bool hiddenValue;

		private ObscuredBool(bool value)
		{
			hiddenValue = value;
		}

		private bool InternalDecrypt()
		{
			return hiddenValue;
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
