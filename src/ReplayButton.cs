/*
 * After the player confirms, queues a tutorial's dialog lines or the current quest description on
 * the dialog window. A press counts only if no drag happens before release, so scrolling over the
 * button does not trigger it. The type field selects a fixed list of dialog keys, which are added
 * in order.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using SimpleJSON;

public class ReplayButton : MonoBehaviour {
    public ReplayEnum type;
    private UISprite mySprite;
	/// <summary>
	/// True from press until a drag or the release, so any drag cancels the click.
	/// </summary>
	private bool ispressing;
	// Use this for initialization
	void Start () {
        mySprite = GetComponent<UISprite>();
	}
	/// <summary>
	/// Restores the white tint only while a press is in progress, then cancels that press.
	/// </summary>
	void OnDrag(){
		if(ispressing){
			mySprite.color = Color.white;
		}
		ispressing = false;
	}
	void OnPress(bool pressed)
    {
		if(pressed){
			mySprite.color = Color.grey;
			ispressing = true;
		}else{
			mySprite.color = Color.white;
			// A release with no drag before it plays the click and asks for confirmation; the
			// answer arrives in OnDialog.
			if(ispressing){
				MasterAudio.PlaySoundAndForget("Click");
				ConfirmationWindow.Create(TextLocalization.Language.text("confirmReplay"), OnDialog);	
			}
			ispressing = false;
		}
	}
	/// <summary>
	/// Declining does nothing. Each case adds its dialogs in the listed order, so reordering the
	/// calls changes the replay order.
	/// </summary>
	private void OnDialog(bool confirm){
		if(confirm){
			switch(type){
			case ReplayEnum.tut1:
                DialogWindow.Add(TextLocalization.Language.dialog("B001"));
                DialogWindow.Add(TextLocalization.Language.dialog("B002"));
                DialogWindow.Add(TextLocalization.Language.dialog("B003"));
                DialogWindow.Add(TextLocalization.Language.dialog("B004"));
                DialogWindow.Add(TextLocalization.Language.dialog("B005"));
                DialogWindow.Add(TextLocalization.Language.dialog("B006"));
                DialogWindow.Add(TextLocalization.Language.dialog("B007"));
                DialogWindow.Add(TextLocalization.Language.dialog("B008"));
                DialogWindow.Add(TextLocalization.Language.dialog("B009"));
                DialogWindow.Add(TextLocalization.Language.dialog("B010"));
                DialogWindow.Add(TextLocalization.Language.dialog("B011"));
                DialogWindow.Add(TextLocalization.Language.dialog("B012"));
                break;
			case ReplayEnum.tut2:
                DialogWindow.Add(TextLocalization.Language.dialog("B020"));
                DialogWindow.Add(TextLocalization.Language.dialog("B021"));
                DialogWindow.Add(TextLocalization.Language.dialog("B022"));
                DialogWindow.Add(TextLocalization.Language.dialog("B023"));
                DialogWindow.Add(TextLocalization.Language.dialog("B024"));
                DialogWindow.Add(TextLocalization.Language.dialog("B025"));
                DialogWindow.Add(TextLocalization.Language.dialog("B026"));
                DialogWindow.Add(TextLocalization.Language.dialog("B027"));
				break;
			case ReplayEnum.tut3:
				// The keys skip some numbers, so only these six entries are replayed.
				DialogWindow.Add(TextLocalization.Language.dialog("B028"));
				DialogWindow.Add(TextLocalization.Language.dialog("B030"));
				DialogWindow.Add(TextLocalization.Language.dialog("B033"));
				DialogWindow.Add(TextLocalization.Language.dialog("B034"));
				DialogWindow.Add(TextLocalization.Language.dialog("B035"));
				DialogWindow.Add(TextLocalization.Language.dialog("B036"));
				
			break;
			case ReplayEnum.tut4:
				DialogWindow.Add(TextLocalization.Language.dialog("B037"));
				DialogWindow.Add(TextLocalization.Language.dialog("B038"));
				DialogWindow.Add(TextLocalization.Language.dialog("B041"));
				DialogWindow.Add(TextLocalization.Language.dialog("B042"));
				DialogWindow.Add(TextLocalization.Language.dialog("B043"));
				DialogWindow.Add(TextLocalization.Language.dialog("B044"));
				DialogWindow.Add(TextLocalization.Language.dialog("B045"));
				
			break;
            case ReplayEnum.tut5:
                DialogWindow.Add(TextLocalization.Language.dialog("B046"));
                DialogWindow.Add(TextLocalization.Language.dialog("B047"));
                DialogWindow.Add(TextLocalization.Language.dialog("B048"));
                DialogWindow.Add(TextLocalization.Language.dialog("B049"));
                break;
			case ReplayEnum.tut6:
				DialogWindow.Add(TextLocalization.Language.dialog("B050"));
				DialogWindow.Add(TextLocalization.Language.dialog("B067"));
				DialogWindow.Add(TextLocalization.Language.dialog("B068"));
				DialogWindow.Add(TextLocalization.Language.dialog("B069"));
				DialogWindow.Add(TextLocalization.Language.dialog("B080"));
				DialogWindow.Add(TextLocalization.Language.dialog("B081"));
				break;
			// The quest log replays nothing when no mission is active.
			case ReplayEnum.questlog:
                if (SaveData.instance.currentMission != ShepherdMissionEnum.none)
                {
                    // Starts as breedMission, so only the three lower groups need tests. The group
                    // and mission names fill dialogs A059 and A060.
                    string missionType = "breedMission";
                    // The groups of MissionTab: coin up to coin5k, grow up to evolve15, product up
                    // to sellCheese5, and breed after.
                    if (SaveData.instance.currentMission <= ShepherdMissionEnum.coin5k)
                        missionType = "coinMission";
                    else if (SaveData.instance.currentMission <= ShepherdMissionEnum.evolve15)
                        missionType = "growMission";
                    else if (SaveData.instance.currentMission <= ShepherdMissionEnum.sellCheese5)
                        missionType = "productMission";
                    DialogWindow.Add(TextLocalization.Language.dialog("A059", TextLocalization.Language.text(missionType)));
                    DialogWindow.Add(TextLocalization.Language.dialog("A060", TextLocalization.Language.text(SaveData.instance.currentMission.ToString())));
                }				
			break;
			}
		}
	}
}
