using UnityEngine;

/// <summary>
/// Full-screen "Loading" overlay shown while a server call is pending. It is made on first use
/// and belongs to the scene, so a level load removes it and the next Show makes it again.
/// </summary>
public static class Loading {
	static GameObject overlay;

	public static void Show(){
		if(overlay == null){
			overlay = new GameObject("Loading");
			UISprite dim = overlay.AddComponent<UISprite>();
			dim.width = Screen.width;
			dim.height = Screen.height;
			dim.color = new Color(0f, 0f, 0f, 0.5f);
			GameObject label = new GameObject("Label");
			label.transform.parent = overlay.transform;
			label.AddComponent<UILabel>().text = "Loading...";
		}
		overlay.SetActive(true);
	}

	public static void Hide(){
		if(overlay != null)
			overlay.SetActive(false);
	}
}
