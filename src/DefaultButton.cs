/*
 * Simulates a full press and release on this GameObject every time it is enabled.
 */
using UnityEngine;

public class DefaultButton : MBehaviour {
	void OnEnable(){
		gameObject.SendMessage("OnPress",true, SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("OnPress",false, SendMessageOptions.DontRequireReceiver);
	}
}
