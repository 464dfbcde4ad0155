using UnityEngine;

/// <summary>
/// Keeps a UI label (a name tag or a timer) over its object, and removes the label with it.
/// </summary>
public class NameTagLabel : MonoBehaviour {
	UILabel label;
	Camera world, ui;
	Vector3 offset;

	public void setup(UILabel label, string text, Camera world, Camera ui, Vector3 offset) {
		this.label = label;
		this.world = world;
		this.ui = ui;
		this.offset = offset;
		label.text = text;
		LateUpdate();
	}

	void LateUpdate() {
		if(label == null || world == null || ui == null)
			return;
		Vector3 p = ui.ScreenToWorldPoint(world.WorldToScreenPoint(transform.position + offset));
		label.transform.position = new Vector3(p.x, p.y, label.transform.position.z);
	}

	void OnDestroy() {
		if(label != null)
			Destroy(label.gameObject);
	}
}
