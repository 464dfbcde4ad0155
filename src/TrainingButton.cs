/*
 * On release, plays a click and sends its element index to the active training screen, if there is
 * one.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class TrainingButton : MonoBehaviour {
	public int element;
	
	void OnPress(bool pressed){
		if(pressed)
			return;
		
		MasterAudio.PlaySoundAndForget("Click", 1);
		
		if(TrainingGround.instance != null){
			TrainingGround.instance.SelectElement(element);
		}
	}
}
