// Stand-in for the Spine runtime's timeline base classes, used by src/Spine/RotateTimeline.cs and ScaleTimeline.cs.
using System.Collections.Generic;

namespace Spine {
	public abstract class CurveTimeline {
		public CurveTimeline (int frameCount) {
		}

		public abstract void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);

		// All curves are linear: no caller sets a bezier or stepped curve.
		public float GetCurvePercent (int frameIndex, float percent) {
			return percent;
		}
	}

	/// <summary>Three floats per keyframe: time, x, y (src's ScaleTimeline applies them).</summary>
	public abstract class TranslateTimeline : CurveTimeline {
		public int boneIndex;
		public float[] frames;

		public TranslateTimeline (int frameCount)
			: base(frameCount) {
			frames = new float[frameCount * 3];
		}

		public void SetFrame (int frameIndex, float time, float x, float y) {
			frameIndex *= 3;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = x;
			frames[frameIndex + 2] = y;
		}
	}

	public class Animation {
		/// <summary>Index (a multiple of step) of the first keyframe after the first one whose time is above target.</summary>
		public static int binarySearch (float[] values, float target, int step) {
			int low = 1, high = values.Length / step - 1;
			while (low < high) {
				int mid = (low + high) >> 1;
				if (values[mid * step] <= target) low = mid + 1;
				else high = mid;
			}
			return low * step;
		}
	}

	public class Event {
	}
}
