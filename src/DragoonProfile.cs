/*
 * Fills the player profile panel with the profile picture and a stats text, and offers share and
 * invite actions. OnEnable assembles the stats from DragoonSave's name, level, XP, top score and
 * distance, plus the XP cap from PlayerProfile's stats. shareFB and shareG each build a one-line
 * summary of level, top score and top distance. They pass it to the profile's share calls together
 * with localized titles and fixed link and image values.
 */
using System.Text;
using UnityEngine;
using ZallaDexLogin;

public class DragoonProfile : MonoBehaviour {
	public UILabel playerStats;
	public UITexture profilePic;
	
	/// <summary>
	/// This runs on every enable, so the text reflects the saved values at that moment.
	/// </summary>
	void OnEnable () {
		Texture2D profileTexture = PlayerProfile.ProfilePic;
		// Without a picture, the texture already on the material stays.
		if (profileTexture != null) {
			profilePic.material.mainTexture = profileTexture;
		}
		// Each entry is a localized label on its own line, followed by its value on the next line
		// indented by three spaces.
		StringBuilder stats = new StringBuilder ();
		stats.Append(TextLocalization.Language.text("playerName"));
		stats.Append("\n   ");
		stats.Append(DragoonSave.instance.playerName);
		stats.Append("\n");
		stats.Append(TextLocalization.Language.text("playerLvl"));
		stats.Append("\n   ");
		stats.Append(DragoonSave.instance.level.ToString("N0"));
		stats.Append("\n");
		stats.Append(TextLocalization.Language.text("xp"));
		stats.Append("\n   ");
		// The XP line reads as current over cap, for example 1,200/2,000.
		int xphi = PlayerProfile.playerStats["xphi"].AsInt;
		stats.Append(DragoonSave.instance.xp.ToString("N0"));
		stats.Append('/');
		stats.Append(xphi.ToString("N0"));
		stats.Append("\n");
		stats.Append(TextLocalization.Language.text("topScore"));
		stats.Append("\n   ");
		stats.Append(DragoonSave.instance.score.ToString("N0"));
		stats.Append("\n");
		stats.Append(TextLocalization.Language.text("topDistance"));
		stats.Append("\n   ");
		// Distance is shown as a grouped number followed by an M suffix.
		stats.Append(DragoonSave.instance.distance.ToString("N0")).Append(" M");
		stats.Append("\n");
		playerStats.text = stats.ToString ();
	}
	public void shareFB () {
		StringBuilder description = new StringBuilder ();
		// Each label runs straight into its value with no separator; only commas separate the
		// three pairs.
		description.Append(TextLocalization.Language.text("playerLvl"));
		description.Append(DragoonSave.instance.level.ToString("N0"));
		description.Append(",");
		description.Append(TextLocalization.Language.text("topScore"));
		description.Append(DragoonSave.instance.score.ToString("N0"));
		description.Append(",");
		description.Append(TextLocalization.Language.text("topDistance"));
		description.Append(DragoonSave.instance.distance.ToString("N0"));
		PlayerProfile.shareToFB ("https://play.google.com/store/apps/details?id=com.zalladex.hiryuumonogatari", 
		                         TextLocalization.Language.text ("shareTitle"), TextLocalization.Language.text ("shareCaption"), description.ToString(), "http://www.studio.example/dragoon.jpg");
	}
	
	public void shareG () {
		StringBuilder description = new StringBuilder ();
		description.Append(TextLocalization.Language.text("playerLvl"));
		description.Append(DragoonSave.instance.level.ToString("N0"));
		description.Append(",");
		description.Append(TextLocalization.Language.text("topScore"));
		description.Append(DragoonSave.instance.score.ToString("N0"));
		description.Append(",");
		description.Append(TextLocalization.Language.text("topDistance"));
		description.Append(DragoonSave.instance.distance.ToString("N0"));
		// Sends the same summary as shareFB, with the share title and image but without the
		// caption and link arguments.
		PlayerProfile.shareToGoogle (TextLocalization.Language.text ("shareTitle"), description.ToString(), "http://www.studio.example/dragoon.jpg");
	}
	
	/// <summary>
	/// Opens an invite with the localized title. reqCompleted receives an error string and an array
	/// of friend strings.
	/// </summary>
	public void reqFB () {
		PlayerProfile.inviteFB (TextLocalization.Language.text ("inviteTitle"), new ZallaDexFbInviteCallback (reqCompleted));
	}
	private void reqCompleted (string err, string[] friends) {
		if (err == null && friends != null) {
		
		}
	}
}
