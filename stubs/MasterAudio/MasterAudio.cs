// Stand-in for DarkTonic's MasterAudio: no sound is played; the volumes and the last sound and playlist asked for are kept.
using UnityEngine;

namespace DarkTonic.MasterAudio {
	public class MasterAudio : MonoBehaviour {
		public static float MasterVolumeLevel = 1f;
		public static float PlaylistMasterVolume = 1f;
		public static string LastSoundPlayed;
		public static string CurrentPlaylist;

		static MasterAudio () {
			EngineHost.OnReset += () => { LastSoundPlayed = null; CurrentPlaylist = null; };
		}

		public static bool PlaySoundAndForget (string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) {
			LastSoundPlayed = sType;
			return true;
		}

		public static bool PlaySound3DAtVector3AndForget (string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) {
			LastSoundPlayed = sType;
			return true;
		}

		public static void StartPlaylist (string playlistName) {
			CurrentPlaylist = playlistName;
		}
	}
}
