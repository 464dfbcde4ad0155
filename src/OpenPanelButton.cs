using UnityEngine;

/// <summary>
/// Opens its panel when tapped. One panel is open at a time: opening another closes it.
/// </summary>
public class OpenPanelButton : MonoBehaviour {
	static GameObject openPanel;

	public GameObject panel;

	void OnClick(){
		Open(panel);
	}

	// Closes the open panel, then opens the given one; null only closes.
	public static void Open(GameObject panel){
		if(openPanel != null)
			openPanel.SetActive(false);
		openPanel = panel;
		if(panel != null)
			panel.SetActive(true);
	}
}
