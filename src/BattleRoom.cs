/*
 * Runs the battle room. Opening it hides the tutorial finger. StartGame spends one energy and asks
 * the server to start a battle with any chosen items. On success, OnBattleCreate takes one of each
 * chosen item from the inventory and enters the battle.
 */
using UnityEngine;
using ZallaDexLogin;

public class BattleRoom : MonoBehaviour
{
	public static bool openned;
	void OnEnable()
	{
		openned = true;
		if(DragoonTown.instance.tutorialFinger.activeSelf)
		{
			DragoonTown.instance.tutorialFinger.SetActive(false);
		}
	}
	
	public void StartGame()
	{
		if(DragoonSave.instance.erg1 < 1)
		{
			TextEffect.Notice(TextLocalization.Language.text("ergLow"));
			return;
		}
		
		// Energy is taken before the server replies; a failed start gives it back.
		DragoonSave.instance.erg1 -= 1;
		
		Loading.Show();
		if(UseItemTab.instance.items.Count > 0)
			PlayerProfile.startBattle(1, UseItemTab.instance.items.ToArray(), OnBattleCreate);
		else
			PlayerProfile.startBattle(1, null, OnBattleCreate);
	}
	void OnBattleCreate(string error, string message)
	{
		Loading.Hide();
		if(error == null)
		{
			// Items are deducted only after the server accepts the start, so a failed start keeps
			// them.
			for(int i = 0 ; i < UseItemTab.instance.items.Count ; i ++) {
				PlayerProfile.ItemList[UseItemTab.instance.items[i]].AsInt -= 1;
			}
			DragoonTown.instance.StartBattle();
		}
		else
		{
			DragoonSave.instance.erg1 += 1;
			TextEffect.Notice(TextLocalization.Language.text("offline"));
		}
	}
}
