// Stand-in for UnityEngine's Rect: a position and size (a camera's viewport rect).
using System;

namespace UnityEngine {
	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }

		public override bool Equals(object o) { return o is Rect r && this == r; }
		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
	}
}
