/// <summary>
/// The farm tutorial: each stage it reaches shows that stage's instruction.
/// </summary>
public class ShepherdTutorial {
	public static readonly ShepherdTutorial instance = new ShepherdTutorial();

	// The instruction of each stage, as MissionTab shows it; stages past 11 have none.
	static string[] stageDialog = { null, "B023", "B027", "B035", "B035", "B035", "B042", "B045", "B047", "B049", "B067", "B068" };

	public void Load(int stage) {
		if(stage > 0 && stage < stageDialog.Length)
			DialogWindow.Add(TextLocalization.Language.dialog(stageDialog[stage]));
	}
}
