/// <summary>
/// One bullet of a volley: prefab name, offset, angle. A struct, so array elements are filled in place.
/// </summary>
public struct BulletFormation {
	public string bullet;
	public float x, y, angle;
	public bool mirror;
}
