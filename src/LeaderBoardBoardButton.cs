/*
 * A leaderboard tab that acts on press rather than release. It turns brown, resets its
 * neighbouring tabs to white and asks the board controller to show its board type. The default tab
 * starts highlighted.
 */
using UnityEngine;
using ZallaDexLogin;
using DarkTonic.MasterAudio;

public class LeaderBoardBoardButton : MonoBehaviour {
	public UISprite mySprite;
	public LeaderBoardController boardController;
	public leaderboardType type;
	
	public bool defaultButton;
	
	public LeaderBoardBoardButton[] neigbor = new LeaderBoardBoardButton[2];
	
	/// <summary>
	/// Highlight colour shared by every selected tab.
	/// </summary>
	static Color brown = new Color (0.882353f, 0.784314f, 0.588235f);
	
	void Start () {
		if (defaultButton) {
			mySprite.color = brown;
		}
	}
	
	void OnPress (bool pressed) {
		if (pressed) {
			MasterAudio.PlaySoundAndForget ("Click");
			select ();
		}
	}
	
	public void deselect () {
		mySprite.color = Color.white;
	}
	
	public void select () {
		mySprite.color = brown;
		
		for (int i = 0; i < neigbor.Length; i++) {
			neigbor [i].deselect ();
		}
		
		boardController.showBoard (type);
	}
}
