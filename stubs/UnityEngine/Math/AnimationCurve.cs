// Stand-in for UnityEngine's Keyframe and AnimationCurve: curves through keys with flat tangents (as Keyframe(time, value) makes them), clamped outside them.
namespace UnityEngine {
	public struct Keyframe {
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve {
		readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float t) {
			if (t <= keys[0].time) return keys[0].value;
			int last = keys.Length - 1;
			if (t >= keys[last].time) return keys[last].value;
			int i = 1;
			while (keys[i].time < t) i++;
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float s = (t - k0.time) / (k1.time - k0.time);
			return k0.value + (k1.value - k0.value) * s * s * (3f - 2f * s);
		}
	}
}
