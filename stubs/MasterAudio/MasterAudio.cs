// Stand-in for DarkTonic's MasterAudio: no sound is played; the volumes and the last sound asked for are kept.
using UnityEngine;

namespace DarkTonic.MasterAudio {
	public static class MasterAudio {
		public static float MasterVolumeLevel = 1f;
		public static float PlaylistMasterVolume = 1f;
		public static string LastSoundPlayed;

		static MasterAudio () {
			EngineHost.OnReset += () => LastSoundPlayed = null;
		}

		public static void PlaySoundAndForget (string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) {
			LastSoundPlayed = sType;
		}

		public static void PlaySound3DAtVector3AndForget (string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) {
			LastSoundPlayed = sType;
		}

		public static void StartPlaylist (string playlistName) { }
	}
}
