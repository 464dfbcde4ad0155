// Stand-in for UnityEngine's Keyframe and AnimationCurve: Hermite curves through keys, clamped outside them.
namespace UnityEngine {
	public struct Keyframe {
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) {
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve {
		public Keyframe[] keys { get; set; }

		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float t) {
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			int last = keys.Length - 1;
			if (t >= keys[last].time) return keys[last].value;
			int i = 1;
			while (keys[i].time < t) i++;
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float dt = k1.time - k0.time, s = (t - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}
}
