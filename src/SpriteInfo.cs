/// <summary>
/// A sprite name with the size to show it at.
/// </summary>
public struct SpriteInfo {
	public string name;
	public int w, h;

	public SpriteInfo(string name, int w, int h) {
		this.name = name;
		this.w = w;
		this.h = h;
	}
}
