/*
 * Scrolls the renderer's main and bump textures together, by an offset that grows with elapsed
 * game time at the per-axis speeds.
 */
using UnityEngine;

public class RealisticWater : MonoBehaviour
{
	public float scrollSpeedX = 0.005f;

	public float scrollSpeedY = 0.005f;

	private void Start()
	{
	}

	private void FixedUpdate()
	{
		float offsetX = Time.time * this.scrollSpeedX;
		float offsetY = Time.time * this.scrollSpeedY;
		base.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
		base.GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(offsetX, offsetY));
	}
}
