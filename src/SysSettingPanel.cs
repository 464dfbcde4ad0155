/*
 * Settings panel whose sliders and language buttons show the saved sound, music, sensitivity and
 * language settings each time it opens. applyMusic only previews volumes. applySettings writes all
 * values to the settings, reloads the local text, tells the server the language and saves. When
 * the server's language text arrives, it is appended and every component under the root is asked
 * to refresh its localized text.
 */
using UnityEngine;

public class SysSettingPanel : MonoBehaviour {

	public static SysSettingPanel instance;
	
	public UISlider soundBar;
	public UISlider musicBar;
	public UISlider senseBar;
	string language;
	
	public UISprite[] langButtons = new UISprite[3];
	
	
	void OnEnable()
	{
		instance = this;
		soundBar.value = SystemSettings.SettingData.instance.sfxVolume;
		musicBar.value = SystemSettings.SettingData.instance.musicVolume;
		senseBar.value = SystemSettings.SettingData.instance.sensitivity;
		chooseLanguage(SystemSettings.SettingData.instance.language);
	}
	
	public void chooseLanguage(string lang )
	{
		language = lang;
		int indx = 0;
		// Codes other than these three leave index 0, which highlights the first button, while
		// language still keeps the given code.
		if( lang== "zh-tw") indx = 0;
		if( lang== "jp") indx = 1;
		if( lang== "en") indx = 2;
		for( int i = 0; i < langButtons.Length; ++i)
			langButtons[i].color = (indx==i)?Color.white:Color.grey;
	}
	
	public void applyMusic()
	{
		// Plays the current slider values without storing them; OnDisable and applySettings call
		// the no-argument form instead.
		SystemSettings.SoundSettings.updateVolume(soundBar.value,musicBar.value);
	}
	
	public void applySettings()
	{
		SystemSettings.SettingData.instance.sfxVolume = soundBar.value;
		SystemSettings.SettingData.instance.musicVolume = musicBar.value;
		SystemSettings.SettingData.instance.sensitivity = senseBar.value;
		SystemSettings.SettingData.instance.language = language;
		SystemSettings.SoundSettings.updateVolume();
		// Loads the local text file for the chosen code from Resources/Text before asking the
		// server for more text.
		TextLocalization.Language.setLanguage((UnityEngine.Resources.Load("Text/"+language) as TextAsset).text);
		ZallaDexLogin.PlayerProfile.SetLang(language);
		ZallaDexLogin.PlayerProfile.getLanguage(OnLanguageLoaded);
		DragoonSave.save();
		OpenPanelButton.Open(null);
	}
	
	void OnLanguageLoaded( string error, string message)
	{
		if(error == null)
		{
			TextLocalization.Language.appendLanguage(message);
		}
		// The broadcast runs even on error, so labels refresh with the local text, and receivers
		// are optional.
		transform.root.BroadcastMessage("UpdateLocalized", SendMessageOptions.DontRequireReceiver);
	}
	
	// Disable the settings if config panel is not showing.
	// Do this here because it is way easier to handle when this panel is closed but not
	// when this is shown.

	void OnDisable()
	{
		SystemSettings.SoundSettings.updateVolume();
		// Restores normal time speed, and pushes the saved sensitivity to the protagonist when one
		// exists.
		Time.timeScale = 1f;
		if(BattleController.instance.protagonist != null )
			BattleController.instance.protagonist.SetSensitivity(SystemSettings.SettingData.instance.sensitivity);
	}
	
}
