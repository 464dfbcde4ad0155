using UnityEngine;

/// <summary>
/// A button that opens URL when tapped.
/// </summary>
public class ButtonURL : MonoBehaviour {
	public string URL;

	void OnClick(){
		Application.OpenURL(URL);
	}
}
