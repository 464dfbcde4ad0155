// Stand-in for the ad SDKs (Appodeal, Ultimate Mobile's UM_AdManager, GoogleMobileAdBanner): no ads; the shows asked for are kept.
using System.Collections.Generic;
using UnityEngine;

namespace AppodealAds.Unity.Api {
	public static class Appodeal {
		// The ad types of every show call, in order.
		public static List<int> shown = new List<int>();

		public static void setAutoCache (int adTypes, bool autoCache) { }
		public static void initialize (string appKey, int adTypes) { }
		public static void show (int adTypes) { shown.Add(adTypes); }
	}
}

public interface GoogleMobileAdBanner {
}

public class UM_AdManager {
	public static readonly UM_AdManager instance = new UM_AdManager();
	// Banner ids index this list. A banner counts as loaded as soon as it is created.
	List<bool> onScreen = new List<bool>();

	public int CreateAdBanner (TextAnchor anchor) {
		onScreen.Add(false);
		return onScreen.Count - 1;
	}

	public bool IsBannerLoaded (int id) { return id < onScreen.Count; }
	public bool IsBannerOnScreen (int id) { return onScreen[id]; }
	public void ShowBanner (int id) { onScreen[id] = true; }
	public void HideBanner (int id) { onScreen[id] = false; }
	public void RefreshBanner (int id) { }
}
