/// <summary>
/// Tiles the main and bump textures by scale once at start, then scrolls both by elapsed time times
/// the per-axis speeds.
/// </summary>
public class RealisticWater_Bottom : MBehaviour
{
	public float scrollSpeedX = 0.007f;

	public float scrollSpeedY = 0.007f;

	public float scale = 2f;

	private void Start()
	{
		// Tiling is set only here, so later changes to scale do not show.
		base.renderer.material.SetTextureScale("_MainTex", new UnityEngine.Vector2(this.scale, this.scale));
		base.renderer.material.SetTextureScale("_BumpMap", new UnityEngine.Vector2(this.scale, this.scale));
	}

	private void FixedUpdate()
	{
		float offsetX = UnityEngine.Time.time * this.scrollSpeedX;
		float offsetY = UnityEngine.Time.time * this.scrollSpeedY;
		base.renderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(offsetX, offsetY));
		base.renderer.material.SetTextureOffset("_BumpMap", new UnityEngine.Vector2(offsetX, offsetY));
	}
}
