// Stand-in for spine-unity's SkeletonAnimator and its Skeleton.SetColor extension.
using UnityEngine;

public class SkeletonAnimator : MonoBehaviour {
	public Spine.Skeleton skeleton { get; } = new Spine.Skeleton();
}

public static class SkeletonExtensions {
	public static void SetColor (this Spine.Skeleton skeleton, Color color) { }
}
