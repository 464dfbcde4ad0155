/*
 * Wraps ad calls in static methods. Appodeal handles initialization and interstitials.
 * UM_AdManager handles one banner, whose id is kept in bID, with -1 meaning none has been created.
 * Interstitials are rate-limited to one per COOLDOWN seconds.
 */
using UnityEngine;
using UnionAssets.FLE;
using AppodealAds.Unity.Api;

namespace TelroTro{
	public class AdsController {
		static bool inited, interstitialReady;
		static GoogleMobileAdBanner banner;
		static int bID = -1;
		const float COOLDOWN = 120f;
		
		public static void init(string appKey = "YOUR_APPODEAL_APP_KEY"){
			if(inited)
				return;
			
			Appodeal.setAutoCache(2, false);
		    Appodeal.initialize(appKey, 1);
			// Backdates the timer by one cooldown so the first interstitial can show at once.
			cooldownTimer = Time.time - COOLDOWN;
			inited = true;
		}
		
		public static void prepareBanner(bool showOnLoad = true, int x = 0, int y = 0){
			bID = UM_AdManager.instance.CreateAdBanner(TextAnchor.UpperCenter);
		}
		
		static void OnBannerLoaded(GoogleMobileAdBanner b){
		}
		
		public static void showBanner(){
			if(bID == -1 || !UM_AdManager.instance.IsBannerLoaded(bID) || UM_AdManager.instance.IsBannerOnScreen(bID))
				return;
			UM_AdManager.instance.ShowBanner(bID);
		}
		
		public static void hideBanner(){
			if(bID == -1 || !UM_AdManager.instance.IsBannerLoaded(bID) || !UM_AdManager.instance.IsBannerOnScreen(bID))
				return;
			UM_AdManager.instance.HideBanner(bID);
		}
		
		public static void refreshBanner(){
			if(bID == -1 || !UM_AdManager.instance.IsBannerLoaded(bID))
				return;
			// Shows the banner first if it is hidden, then refreshes it.
			if(!UM_AdManager.instance.IsBannerOnScreen(bID))
				UM_AdManager.instance.ShowBanner(bID);
			UM_AdManager.instance.RefreshBanner(bID);
		}
		
		static float cooldownTimer;
		public static void showInterstitial(){
			// Before init runs, cooldownTimer is 0, so nothing shows until 120 s of game time have
			// passed. After a show at 100 s, a call at 150 s is ignored and one at 221 s goes
			// through.
			if(Time.time - cooldownTimer < COOLDOWN)
				return;
			// The cooldown restarts even if the ad fails to show.
			cooldownTimer = Time.time;
			Appodeal.show(1);
		}
	}
}
