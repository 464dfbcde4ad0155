using System;
using UnityEngine;

namespace SimpleMath {
	/// <summary>
	/// Overlap tests in the x/y plane (z is ignored). A rect is given by its centre and its full
	/// width and height, as hitboxes hold them.
	/// </summary>
	public static class CollisonCheck {
		public static bool CircleAndRect(Vector3 c, float r, Vector3 rc, Vector3 rs) {
			// Distance from the circle's centre to the nearest point of the rect.
			float dx = Math.Max(Math.Abs(c.x - rc.x) - rs.x * 0.5f, 0f);
			float dy = Math.Max(Math.Abs(c.y - rc.y) - rs.y * 0.5f, 0f);
			return dx * dx + dy * dy < r * r;
		}

		public static bool RectAndRect(Vector3 ac, Vector3 asize, Vector3 bc, Vector3 bsize) {
			return Math.Abs(ac.x - bc.x) * 2f < asize.x + bsize.x && Math.Abs(ac.y - bc.y) * 2f < asize.y + bsize.y;
		}

		public static bool CircleAndPoint(Vector3 c, float r, Vector3 p) {
			float dx = p.x - c.x, dy = p.y - c.y;
			return dx * dx + dy * dy < r * r;
		}
	}
}
