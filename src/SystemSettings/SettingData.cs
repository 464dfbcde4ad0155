namespace SystemSettings {
	/// <summary>
	/// The player's settings, saved with the game's save data. Volumes and sensitivity run from 0 to 1.
	/// </summary>
	public class SettingData {
		public static SettingData instance = new SettingData();

		public string language = "en";
		public float sfxVolume = 1f;
		public float musicVolume = 1f;
		public float sensitivity = 0.5f;
		public int cloudSave = 0;
		public int nametag = 1;
	}
}
