using UnityEngine;

/// <summary>
/// Shows the chosen sheep, the one that SellSheepButton sells.
/// </summary>
public class ObservePanel : MonoBehaviour {
	public static Sheep subject { get; set; }
	public UILabel info;

	void OnEnable() {
		if(subject != null)
			info.text = subject.sheepName + "\n" + TextLocalization.Language.text(subject.breedName);
	}
}
