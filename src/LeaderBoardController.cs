/*
 * Shows a leaderboard for one score key and one board type: the player's neighbourhood, friends,
 * or top. It fills a fixed pool of rows that are cloned once from a template. showBoard reads the
 * player's own score and rank and the chosen list from the profile, picks the first list index to
 * show in start, and calls ShowRow. Update then makes the scroll panel an endless window: past a
 * drag threshold it shifts start by one entry and moves the panel back one row height, so the same
 * rows show new data. scoreKey and boardType persist between calls, so each one-argument overload
 * changes only one of them.
 */
using UnityEngine;

public class LeaderBoardController : MonoBehaviour {
	
	public UILabel boardName;
	public UILabel myRank;
	public UILabel myScore;
	public float 		rowHeight = 30f;
	public GameObject 	rowTemplate;
	/// <summary>
	/// This pool is reused for every board, and index 0 is the template row itself.
	/// </summary>
	public LeaderBoardRow[] rows;
	public int			rowCount;
	string scoreKey = "playerLvl";
	leaderboardType boardType = leaderboardType.me;
	bool rowInited = false;
	
	public UIPanel			myPanel;
	public Transform		panelTrans;
	/// <summary>
	/// Index into NowBoardList of the entry shown in rows[0].
	/// </summary>
	int start;
	
	ZallaDexLogin.Ranking[] NowBoardList;
	
	public UIScrollBar ScrollBar;


	// Use this for initialization
	void OnEnable () {
		// Rows are built only once per component. With rowCount 12 and rowHeight 30, the last
		// clone sits 330 units below the template.
		if(!rowInited)
		{
			rowInited = true;
			rows = new LeaderBoardRow[rowCount];
			rows[0] = rowTemplate.GetComponent<LeaderBoardRow>();
			Vector3 localPos = rowTemplate.transform.localPosition;
			Transform parent = rowTemplate.transform.parent;
			for( int i = 1; i < rows.Length; ++i)
			{
				rows[i]                   = ((GameObject)Instantiate(rowTemplate)).GetComponent<LeaderBoardRow>();
		        Transform t               = rows[i].transform;
		        t.parent                  = parent;
		        t.localPosition           = localPos;
		        t.localScale              = Vector3.one;
		        t.localPosition += new Vector3(0, -rowHeight * i,0);
			}
		}
		showBoard (scoreKey,boardType);
	}
	
	public void showBoard(string key)
	{

		
		scoreKey = key;
		showBoard (scoreKey,boardType);
	}
	
	public void showBoard(leaderboardType type)
	{
		boardType = type;
		showBoard (scoreKey,boardType);
	}

	public void showBoard(string key, leaderboardType type)
	{
		boardName.text = TextLocalization.Language.text(key) + TextLocalization.Language.text("ldrboard");
		int score = ZallaDexLogin.PlayerProfile.readMyScore(key);
		// A score or rank of 0 is shown as a placeholder instead of a number, and the playerLvl
		// key gets a level prefix.
		if( score == 0)
			myScore.text = "- -";
		else if( key == "playerLvl")
			myScore.text = "Lv"+score.ToString();
		else
			myScore.text = score.ToString();
		int rank = ZallaDexLogin.PlayerProfile.readMyRank(key);
		myRank.text = (rank == 0) ? "- -" : "No."+rank.ToString();

		switch( type)
		{
		case leaderboardType.me:
			NowBoardList = ZallaDexLogin.PlayerProfile.readLeaderboard(key);
			if(NowBoardList!=null && NowBoardList.Length>0)
			{
				// The loop keeps the last entry flagged isMe. If the player sits beyond index 11,
				// the window starts at the player's row: index 15 gives start 15, while index 8
				// keeps start 0.
				int me = 0;
				for( int i = 0; i < NowBoardList.Length; ++i)
					if(NowBoardList[i].isMe)
						me = i;
				
				if( me > 11 )
				{
					start = me;
				}
				else
				{
					start = 0;
				}
				ShowRow();
				// Each shown board resets the panel to its rest position, so the flip thresholds
				// in Update measure from the same place.
				panelTrans.localPosition = new Vector3(-104,-80,0);
				myPanel.clipOffset = new Vector2(0,0);
				return;
			}
			break;
		case leaderboardType.friend:
			NowBoardList = ZallaDexLogin.PlayerProfile.readLeaderboardFriends(key);
			if(NowBoardList!=null && NowBoardList.Length>0)
			{
				int me = 0;
				for( int i = 0; i < NowBoardList.Length; ++i)
					if(NowBoardList[i].isMe)
						me = i;
				
				if( me > 11 )
				{
					start = me;
				}
				else
				{
					start = 0;
				}
				ShowRow();
				panelTrans.localPosition = new Vector3(-104,-80,0);
				myPanel.clipOffset = new Vector2(0,0);
				return;
			}
			break;
		case leaderboardType.top:
			NowBoardList = ZallaDexLogin.PlayerProfile.readLeaderboardTop(key);
			if(NowBoardList!=null && NowBoardList.Length>0)
			{
				start = 0;
				ShowRow();
				panelTrans.localPosition = new Vector3(-104,-80,0);
				myPanel.clipOffset = new Vector2(0,0);
				return;
			}
			break;
		}
		
		// Reached only when the list is null or empty, so every row is hidden.
		CloseAllRow();
		panelTrans.localPosition = new Vector3(-104,-80,0);
		myPanel.clipOffset = new Vector2(0,0);
	}
	void Update()
	{
		RefreshScrollBar();
		// Dragging the panel up past -10 shows the next entry, and dragging it below -50 shows the
		// previous one. Each flip moves the panel 30 back toward its rest position at -80, so one
		// drag step moves one entry.
		if(panelTrans.localPosition.y > -10f)
		{
			flipDown();
		}
		else if( panelTrans.localPosition.y < -50f && start>0)
		{
			flipUp();
		}
	}
	
	void flipDown()
	{
		// Stops once the window's eighth row would pass the end of the list: with 20 entries,
		// start stops at 12.
		if(NowBoardList == null || start+8 >= NowBoardList.Length)
			return;
		start++;
		ShowRow();
		panelTrans.localPosition -= new Vector3(0,30,0);
		myPanel.clipOffset+= new Vector2(0,30);
	}
	
	void flipUp()
	{
		start--;
		ShowRow();
		panelTrans.localPosition += new Vector3(0,30,0);
		myPanel.clipOffset-= new Vector2(0,30);
	}
	
	void RefreshScrollBar()
	{
		if( NowBoardList != null && NowBoardList.Length > 11)
		{
			// Maps start onto the entries beyond the first 11. With 20 entries and start 6, the
			// bar sits at 6/9, about 0.67.
			ScrollBar.value = (float)start/(NowBoardList.Length-11);

		}
		else
		{
			ScrollBar.value = 0;
		}
	}
	
	void ShowRow()
	{
		for( int i = 0 ; i < rows.Length; ++i)
		{
			int j = start+i;
			if( j < NowBoardList.Length)
			{
				// Only the me and friend boards pass isMe, so the top board never highlights the
				// player.
				if(boardType == leaderboardType.me || boardType == leaderboardType.friend)
				{
					rows[i].setup("No."+NowBoardList[j].rank.ToString()
					              ,NowBoardList[j].nick
					              ,NowBoardList[j].score.ToString()
					              ,NowBoardList[j].isMe);
				}
				else
				{
					rows[i].setup("No."+NowBoardList[j].rank.ToString()
					              ,NowBoardList[j].nick
					              ,NowBoardList[j].score.ToString());
				}
			}
			else
			{
				rows[i].disable();
			}
		}
			
	}
	
	void CloseAllRow()
	{
		for( int i = 0 ; i < rows.Length; ++i)
		{
			rows[i].disable();
		}
	}
}
