/*
 * Holds the per-plot view and input for one building spot. BuildController fills the sprites,
 * effect and cost, and calls ConstructionAnim with the seconds left. That call spawns a hammer
 * effect with a floating countdown label and a one-second timer, and the timer swaps the hammer
 * for the finished marker when it reaches zero. A tap hands the plot id back to
 * BuildController.Open.
 */
using UnityEngine;
using TextLocalization;
using DarkTonic.MasterAudio;

public class Building : MBehaviour
{
	public int id;
	public SpriteRenderer ground;
	public SpriteRenderer building;
	public GameObject effect;
	public OpenPanelButton button;
	public ItemCost upgradeCost;
	LogTime timer;
	UILabel timerLabel;

	public void ConstructionAnim(int buildSec)
	{
		effect = (GameObject)Instantiate(BuildController.instance.hammerPrefab, transform.position, transform.rotation);
		
		timerLabel = ((GameObject)Instantiate(FarmController.instance.timerTagTemplate)).GetComponent<UILabel>();
		// Parented and scaled like the name tags so that the countdown matches their layout.
		timerLabel.transform.parent = FarmController.instance.nameTagTemplate.transform.parent;
		timerLabel.transform.localScale = FarmController.instance.nameTagTemplate.transform.localScale;
		
		effect.AddComponent<NameTagLabel>().setup(timerLabel, Language.timer(buildSec), Camera.main, FarmController.instance.UiCamera, new Vector3(0f,2.2f,0f));
		
		timer = new LogTime(1f, -1);
		timer.setTime(buildSec);
		timer.timeIncrement += UpdateTimer;
	}
	public void ReleaseTimer()
	{
		if (timer!=null)
		{
			timer.release();
			timer = null;
		}
	}
	void UpdateTimer(float time)
	{
		timerLabel.text = Language.timer((int)time);
		// At zero the timer stops, and the hammer is replaced by the finished marker that Open
		// will complete on the next tap.
		if (time<=0f)
		{
			timer.release();
			Destroy(effect);
			effect = (GameObject)Instantiate(BuildController.instance.donePost, transform.position, transform.rotation);
		}
	}

	void OnPress(bool pressed)
	{
		// Acts on release only.
		if (pressed)
			return;
		MasterAudio.PlaySoundAndForget("Click");
		BuildController.instance.Open(id);
	}
}
