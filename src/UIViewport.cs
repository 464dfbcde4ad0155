/*
 * Fits this camera's viewport to the screen rectangle between two world-space markers, as the
 * source camera or main camera sees them. The orthographic size scales with the rect height. The
 * camera turns off while the top-left marker is inactive.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	private Camera mCam;

	private void Start()
	{
		this.mCam = base.GetComponent<Camera>();
		if (this.sourceCamera == null)
		{
			this.sourceCamera = Camera.main;
		}
	}

	private void LateUpdate()
	{
		if (this.topLeft != null && this.bottomRight != null)
		{
			if (this.topLeft.gameObject.activeInHierarchy)
			{
				Vector3 topLeftPoint = this.sourceCamera.WorldToScreenPoint(this.topLeft.position);
				Vector3 bottomRightPoint = this.sourceCamera.WorldToScreenPoint(this.bottomRight.position);
				// For example, with markers at screen (100, 500) and (300, 100) on 800x600, the
				// rect is x 0.125, y 0.167, width 0.25, height 0.667. Screen y grows upward, so
				// the bottom-right marker sets y.
				Rect rect = new Rect(topLeftPoint.x / Screen.width, bottomRightPoint.y / Screen.height, (bottomRightPoint.x - topLeftPoint.x) / Screen.width, (topLeftPoint.y - bottomRightPoint.y) / Screen.height);
				float size = this.fullSize * rect.height;
				if (rect != this.mCam.rect)
				{
					this.mCam.rect = rect;
				}
				if (this.mCam.orthographicSize != size)
				{
					this.mCam.orthographicSize = size;
				}
				this.mCam.enabled = true;
			}
			else
			{
				this.mCam.enabled = false;
			}
		}
	}
}
