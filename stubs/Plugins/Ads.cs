// Stand-in for the ad SDKs (Appodeal, Ultimate Mobile's UM_AdManager, GoogleMobileAdBanner): no ads; what was asked is kept.
using System.Collections.Generic;
using UnityEngine;

namespace AppodealAds.Unity.Api {
	public static class Appodeal {
		public static string appKey;
		public static int initializedTypes;
		public static Dictionary<int, bool> autoCache = new Dictionary<int, bool>();
		// The ad types of every show call, in order.
		public static List<int> shown = new List<int>();

		public static void setAutoCache (int adTypes, bool autoCache) { Appodeal.autoCache[adTypes] = autoCache; }
		public static void initialize (string appKey, int adTypes) { Appodeal.appKey = appKey; initializedTypes = adTypes; }
		public static bool show (int adTypes) { shown.Add(adTypes); return true; }
	}
}

public interface GoogleMobileAdBanner {
}

public class UM_AdManager {
	public static readonly UM_AdManager instance = new UM_AdManager();
	// Banner ids index these lists. A banner counts as loaded as soon as it is created.
	public List<TextAnchor> banners = new List<TextAnchor>();
	public List<bool> onScreen = new List<bool>();
	public int refreshCount;

	public int CreateAdBanner (TextAnchor anchor) {
		banners.Add(anchor);
		onScreen.Add(false);
		return banners.Count - 1;
	}

	public bool IsBannerLoaded (int id) { return id >= 0 && id < banners.Count; }
	public bool IsBannerOnScreen (int id) { return IsBannerLoaded(id) && onScreen[id]; }
	public void ShowBanner (int id) { onScreen[id] = true; }
	public void HideBanner (int id) { onScreen[id] = false; }
	public void RefreshBanner (int id) { refreshCount++; }
}
