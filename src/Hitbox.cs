using UnityEngine;

/// <summary>
/// A hit area relative to its transform, scaled by the transform's x scale. Center is the offset
/// from the position; Size holds the radius in x for a sphere, or the full width and height of a box.
/// </summary>
[System.Serializable]
public class Hitbox {
	public bool isSphere;
	public Vector3 Center;
	public Vector3 Size;

	public Vector3 realCenter(Transform t) {
		return t.position + Center * t.localScale.x;
	}

	public Vector3 realSize(Transform t) {
		return Size * t.localScale.x;
	}
}
