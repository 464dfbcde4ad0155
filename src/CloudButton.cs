/*
 * A settings button that, on release, plays a click and stores its on flag in the cloud-save
 * setting as 1 or 0.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class CloudButton : MonoBehaviour {
    public bool on;
    private UISprite mySprite;
    // Use this for initialization
    void Start()
    {
    	mySprite = GetComponent<UISprite>();
    }

    void OnPress(bool pressed)
    {
			if(pressed){
	    		mySprite.color = Color.grey;
	    	}else{
				MasterAudio.PlaySoundAndForget("Click");
				SystemSettings.SettingData.instance.cloudSave = on ? 1 : 0;
	    	}
    }
}
