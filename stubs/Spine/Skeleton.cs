// Stand-in for the Spine runtime's Skeleton, Bone and BoneData: a bone's setup pose and current pose, no drawing.
using System.Collections.Generic;

namespace Spine {
	public class BoneData {
		public float rotation, scaleX = 1, scaleY = 1;
	}

	public class Bone {
		public BoneData data;
		public float rotation, scaleX, scaleY;

		public Bone (BoneData data) {
			this.data = data;
			rotation = data.rotation;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
		}
	}

	// Nothing is drawn, so skin and colour are not kept.
	public class Skeleton {
		public List<Bone> bones = new List<Bone>();

		public void SetSkin (string skinName) { }
	}
}
