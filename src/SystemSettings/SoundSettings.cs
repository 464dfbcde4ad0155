/*
 * Pushes volumes into MasterAudio, either the given levels or the saved sfx and music values.
 */
using DarkTonic.MasterAudio;

namespace SystemSettings {
	public static class SoundSettings {
		/// <summary>Applies the saved volumes.</summary>
		public static void updateVolume() {
			updateVolume(SettingData.instance.sfxVolume, SettingData.instance.musicVolume);
		}

		public static void updateVolume(float sfx, float music) {
			MasterAudio.MasterVolumeLevel = sfx;
			MasterAudio.PlaylistMasterVolume = music;
		}
	}
}
