/*
 * One leaderboard line that writes rank, name and score into its labels and shows or hides itself.
 */
using UnityEngine;

public class LeaderBoardRow : MonoBehaviour {

	public UILabel rank;
	public UILabel playerName;
	public UILabel score;

	public void setup( string _rank, string _name, string _score, bool isMe = false)
	{
		// Colour markup wraps each text: red for the player's own entry, black otherwise, with [-]
		// closing the colour.
		if(isMe)
		{
			rank.text =  "[FF0000]"+_rank+"[-]";
			playerName.text = "[FF0000]"+_name+"[-]";
			score.text = "[FF0000]"+_score+"[-]";
		}
		else
		{
			rank.text =  "[000000]"+_rank+"[-]";
			playerName.text = "[000000]"+_name+"[-]";
			score.text = "[000000]"+_score+"[-]";
		}
		gameObject.SetActive(true);
	}

	public void disable()
	{
		gameObject.SetActive(false);
	}
}
