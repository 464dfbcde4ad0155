/*
 * Check-in slot button. Pressing shows its localized tooltip. Releasing asks the check-in tab to
 * collect the slot's id when that id is 0 or above.
 */
using UnityEngine;

public class CheckinButt : MonoBehaviour
{
	public UISprite mySprite;
	public UISprite itemSprite;
	public UISprite tick;
	public UILabel qtyLabel;
	string tooltip;
	int id;
	
	public void Setup(string _tooltip, int _id)
	{
		id = _id;
		tooltip = _tooltip;
	}
	void OnPress(bool pressed)
	{
		if(pressed)
		{
			UITooltip.Show(TextLocalization.Language.text(tooltip));
		}
		else
		{
			if(id >= 0) CheckinTab.instance.Collect(id);
		}
	}
}
