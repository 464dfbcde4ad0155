/*
 * Fills the mission tab whenever it is shown. Replay buttons 0–5 unlock by tutorial stage. With no
 * active mission, the text shows the tutorial hint for the current stage and replay button 6 is
 * hidden. Otherwise it shows the mission group, name and progress, and button 6 is visible.
 */
using UnityEngine;

public class MissionTab : MonoBehaviour {
    public UILabel missionText;
    public GameObject[] replayButtons = new GameObject[7];
    void OnEnable()
    {
        // Buttons 0–5 unlock at stages 0, 2, 3, 7, 9 and 12; a stage below 0 hides all six.
        replayButtons[0].SetActive(SaveData.instance.tutorialStage >= 0);
        replayButtons[1].SetActive(SaveData.instance.tutorialStage >= 2);
        replayButtons[2].SetActive(SaveData.instance.tutorialStage >= 3);
        replayButtons[3].SetActive(SaveData.instance.tutorialStage >= 7);
        replayButtons[4].SetActive(SaveData.instance.tutorialStage >= 9);
        replayButtons[5].SetActive(SaveData.instance.tutorialStage >= 12);
        if (SaveData.instance.currentMission == ShepherdMissionEnum.none)
        {
            // Cleared first, so stage 0 and stages above 11, which have no case, leave the text
            // empty.
            missionText.text = string.Empty;
            switch (SaveData.instance.tutorialStage)
            {
                case 1:
                    missionText.text = TextLocalization.Language.dialog("B023").content;
                    break;
                case 2:

                    // "[000000]" is an NGUI colour code that makes the text black; only stage 1
                    // leaves it out.
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B027").content;
                    break;
                case 3:
                    // Stages 3, 4 and 5 all show the same two dialog lines.
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B035").content+"\n" + TextLocalization.Language.dialog("B036").content;
                    break;
                case 4:
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B035").content + "\n" + TextLocalization.Language.dialog("B036").content;
                    break;
                case 5:
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B035").content + "\n" + TextLocalization.Language.dialog("B036").content;
                    break;
                case 6:
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B042").content + "\n" + TextLocalization.Language.dialog("B043").content;
                    break;
                case 7:
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B045").content;
                    break;
                case 8:
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B047").content;
                    break;
                case 9:
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B049").content;
                    break;
                case 10:
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B067").content;
                    break;
                case 11:
                    missionText.text = "[000000]" + TextLocalization.Language.dialog("B068").content;
                    break;
            }
            // Button 6 replays the quest log, which needs an active mission.
            replayButtons[6].SetActive(false);
        }
        else
        {
            string type;
            // Mission groups depend on enum order: up to coin5k is coin, up to evolve15 grow, up to
            // sellCheese5 product, and anything after is breed.
            if (SaveData.instance.currentMission <= ShepherdMissionEnum.coin5k)
                type = "coinMission";
            else if (SaveData.instance.currentMission <= ShepherdMissionEnum.evolve15)
                type = "growMission";
            else if (SaveData.instance.currentMission <= ShepherdMissionEnum.sellCheese5)
                type = "productMission";
            else
                type = "breedMission";
            
            // Produces, for example, "[000000]【group】", then the mission name, then
            // "(1,234/total)". missionProgress is formatted with N0 digit grouping, while
            // ProgressTotal is appended unformatted.
            System.Text.StringBuilder sb = new System.Text.StringBuilder("[000000]【");
            sb.Append(TextLocalization.Language.text(type));
            sb.Append("】\n");
            sb.Append(TextLocalization.Language.text(SaveData.instance.currentMission.ToString()));
            sb.Append("\n(");
            sb.Append(SaveData.instance.missionProgress.ToString("N0"));
            sb.Append("/");
            sb.Append(ShepherdMission.ProgressTotal);
            sb.Append(')');
            missionText.text = sb.ToString();  
            replayButtons[6].SetActive(true);          
        }
    }
}
