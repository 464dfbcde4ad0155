/// <summary>
/// A panel with pages that a radio control switches between.
/// </summary>
public interface IRadioSwitch {
	void SetPanel(int idx);
}
