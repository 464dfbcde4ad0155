/*
 * Runs the start screen in a fixed order. Awake sets the static instance that StartGame and
 * OfflineStart rely on, then picks the language before loading the save and that language's texts.
 * StartGame runs StartGameC on the instance. StartGameC waits for the language fetch, then either
 * shows the offline alert or loads stats and the cloud save and hands over to the farm.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The farm's start screen: language, save and texts on Awake; the server time, then the login
/// buttons; after sign-in it fetches the account and sets the farm going.
/// </summary>
public class ShephardInit : MonoBehaviour {
	public static ShephardInit instance;
	public static int versionCode = 1;

	public GameObject loginPanel;
	public GameObject offlineAlert;
	// The farm's objects, inactive until the account is loaded.
	public GameObject farm;

	bool timeLoaded;
	int textLoading;
	string languageFile;

	void Awake() {
		instance = this;
		// Any Chinese variant maps to zh-tw, and any language not listed maps to en.
		if(Application.systemLanguage == SystemLanguage.ChineseTraditional ||
			Application.systemLanguage == SystemLanguage.Chinese ||
			Application.systemLanguage == SystemLanguage.ChineseSimplified) {
			SystemSettings.SettingData.instance.language = "zh-tw";
		} else if(Application.systemLanguage == SystemLanguage.Japanese) {
			SystemSettings.SettingData.instance.language = "jp";
		} else {
			SystemSettings.SettingData.instance.language = "en";
		}
		SaveData.load();
		TextLocalization.Language.loadFromResources("Text/" + SystemSettings.SettingData.instance.language);
		ZallaDexLogin.PlayerProfile.setGame("YOUR_FARM_GAME_ID");
	}

	void Start() {
		AndroidQuitDialog.SetActive(true);
		ZallaDexLogin.PlayerProfile.LoadServerTime(ServerTimeLoaded);
	}

	void ServerTimeLoaded(string error, string message) {
		// Only an error-free reply counts as loaded. The login panel opens either way, and the
		// failure only takes effect in StartGameC.
		timeLoaded = error == null;
		loginPanel.SetActive(true);
	}

	public static void StartGame() {
		instance.StartCoroutine(instance.StartGameC());
	}

	public static void OfflineStart(string error) {
		Loading.Hide();
		instance.offlineAlert.SetActive(true);
	}

	IEnumerator StartGameC() {
		// 1 means waiting. OnLanguageLoaded sets 0 on success or -1 on failure, and either value
		// ends the loop.
		textLoading = 1;
		ZallaDexLogin.PlayerProfile.batchFetch(OnLanguageLoaded);
		while(textLoading > 0)
			yield return null;
		if(languageFile.Length > 0)
			TextLocalization.Language.appendLanguage(languageFile);
		// A failed text fetch or a failed time load both lead to the offline alert. Any fetched
		// text has already been appended by then.
		if(textLoading < 0 || !timeLoaded) {
			OfflineStart("fetch");
			yield break;
		}
		SaveData.UpdateStats(ZallaDexLogin.PlayerProfile.playerStats);
		SaveData.CloudLoad();
		while(SaveData.cloudLoading)
			yield return null;
		Loading.Hide();
		farm.SetActive(true);
		// Destroying the root removes the whole start screen, including this script, after the
		// farm has been switched on.
		Destroy(transform.root.gameObject);
	}

	void OnLanguageLoaded(string error, string message) {
		if(error == null) {
			textLoading = 0;
			languageFile = message;
		} else {
			textLoading = -1;
			languageFile = string.Empty;
		}
	}
}
