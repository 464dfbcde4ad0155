using UnityEngine;

/// <summary>
/// Moves the farm camera between the field's zones.
/// </summary>
public class ZoneSwitcher : MonoBehaviour {
	static ZoneSwitcher instance;
	public Transform cam;
	public Vector3[] zones = new Vector3[3];

	void Awake() {
		instance = this;
	}

	// The third zone holds the barn.
	public static void EnterThirdZone() {
		instance.cam.position = instance.zones[2];
	}
}
