using UnityEngine;

/// <summary>
/// A tab of a radio control: a tap shows page index of its panel.
/// </summary>
public class RadioButton : MonoBehaviour {
	// The IRadioSwitch; a MonoBehaviour field, as Unity serializes no interface.
	public MonoBehaviour panel;
	public int index;

	void OnClick(){
		((IRadioSwitch)panel).SetPanel(index);
	}
}
