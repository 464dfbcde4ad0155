using System.Collections.Generic;
using Spine;

namespace Spine {
	/// <summary>Changes a bone's local rotation.</summary>
	public class RotateTimeline : CurveTimeline {
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames;

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			// Two floats per keyframe, time then angle. For example, 3 keyframes take 6 entries.
			frames = new float[frameCount << 1]; // time, angle, ...
		}

		/// <summary>The index of the bone that is targeted by this timeline.</summary>
		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		/// <summary>The time in seconds and angle in degrees for each key frame.</summary>
		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		/// <summary>Sets the time and angle of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + FRAME_VALUE] = angle;
		}

		/// <summary>Applies the timeline to the skeleton.</summary>
		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha) {
			float[] frames = this.frames;

			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];

			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				// The target is the setup rotation plus the keyframe angle. The difference is
				// wrapped into -180..180 so the bone turns the short way, for example 350 becomes
				// -10.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180) amount -= 360;
				while (amount < -180) amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 2);
			float prevFrameValue = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			// With the previous keyframe at 1.0, the next at 2.0 and time 1.25, percent is 1 -
			// (-0.75 / -1) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent((frameIndex >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// The first wrap makes interpolation between keyframes take the short way, so 170 to
			// -170 moves 20 degrees, not 340.
			float amount2 = frames[frameIndex + FRAME_VALUE] - prevFrameValue;
			while (amount2 > 180) amount2 -= 360;
			while (amount2 < -180) amount2 += 360;
			// The second wrap gives the blend from the bone's current rotation the same short-way
			// rule.
			amount2 = bone.data.rotation + (prevFrameValue + amount2 * percent) - bone.rotation;
			while (amount2 > 180) amount2 -= 360;
			while (amount2 < -180) amount2 += 360;
			bone.rotation += amount2 * alpha;
		}
	}
}
