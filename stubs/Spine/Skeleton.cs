// Stand-in for the Spine runtime's Skeleton, Bone and BoneData: a bone's setup pose and current pose, no drawing.
using System.Collections.Generic;

namespace Spine {
	public class BoneData {
		public string name;
		public float x, y, rotation, scaleX = 1, scaleY = 1;
	}

	public class Bone {
		public BoneData data;
		public float x, y, rotation, scaleX, scaleY;

		public Bone (BoneData data) {
			this.data = data;
			x = data.x;
			y = data.y;
			rotation = data.rotation;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
		}
	}

	public class Skeleton {
		public List<Bone> bones = new List<Bone>();
		public float r = 1, g = 1, b = 1, a = 1;
		public string skinName;

		public void SetSkin (string skinName) {
			this.skinName = skinName;
		}
	}
}
