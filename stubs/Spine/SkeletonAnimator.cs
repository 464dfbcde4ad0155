// Stand-in for spine-unity's SkeletonAnimator and its Skeleton.SetColor extension: the skeleton keeps skin and colour.
using UnityEngine;

public class SkeletonAnimator : MonoBehaviour {
	[System.NonSerialized] Spine.Skeleton mSkeleton;

	// Made on first use, so a script's OnEnable can reach it before this component's Awake.
	public Spine.Skeleton skeleton {
		get {
			if (mSkeleton == null) mSkeleton = new Spine.Skeleton();
			return mSkeleton;
		}
	}
}

public static class SkeletonExtensions {
	public static void SetColor (this Spine.Skeleton skeleton, Color color) {
		skeleton.r = color.r;
		skeleton.g = color.g;
		skeleton.b = color.b;
		skeleton.a = color.a;
	}
}
