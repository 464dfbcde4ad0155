using UnityEngine;

/// <summary>
/// Feed bought for the sheep; id is its feed config id.
/// </summary>
public class Feed : MonoBehaviour {
	public int id;

	/// <summary>1.5% per rank of the first "BD04" building plus 1.5%; 0 without one.</summary>
	public static float bonus;

	public static void UpdateBonus() {
		bonus = 0f;
		for(int i = 0; i < ZallaDexLogin.PlayerProfile.BuildList.Length; i++) {
			if(ZallaDexLogin.PlayerProfile.BuildList[i].type == "BD04") {
				bonus = ZallaDexLogin.PlayerProfile.BuildList[i].rank * 0.015f + 0.015f;
				break;
			}
		}
	}
}
