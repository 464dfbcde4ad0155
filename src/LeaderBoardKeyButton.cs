/*
 * Tab button that picks which score key the leaderboard shows, tinting itself brown when chosen
 * and white otherwise.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class LeaderBoardKeyButton : MonoBehaviour {
	
	public UISprite mySprite;
	public LeaderBoardController boardController;
	static Color brown = new Color(0.882353f,0.784314f,0.588235f);
	public string key;
	public bool defaultButton;
	public LeaderBoardKeyButton[] neigbor = new LeaderBoardKeyButton[2];
	// Use this for initialization
	void Start () {
		if(defaultButton)
		{
			mySprite.color = brown;
		}
	}
	
	void OnPress(bool pressed)
	{
		if(pressed)
		{
			MasterAudio.PlaySoundAndForget("Click");
			select();
		}
	}
	
	public void deselect()
	{
		mySprite.color = Color.white;
	}
	
	public void select()
	{
		mySprite.color = brown;
		// neigbor holds the other tabs of the group. Selecting clears their tint and reloads the
		// board with this key, keeping the current board type.
		for( int i = 0; i < neigbor.Length;++i)
		{
			neigbor[i].deselect();	
		}
		boardController.showBoard(key);
	}
}
