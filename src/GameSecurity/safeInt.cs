namespace GameSecurity {
	/// <summary>
	/// An int kept XOR-masked in memory. The default value is 0.
	/// </summary>
	public struct safeInt {
		static readonly int seed = System.Environment.TickCount;
		int masked;
		int key;

		public safeInt(int value) {
			key = seed;
			masked = value ^ key;
		}

		public static implicit operator int(safeInt s) {
			return s.masked ^ s.key;
		}

		public static implicit operator safeInt(int value) {
			return new safeInt(value);
		}

		public override string ToString() {
			return ((int)this).ToString();
		}

		public string ToString(string format) {
			return ((int)this).ToString(format);
		}
	}
}
