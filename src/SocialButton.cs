/*
 * Social button that tints grey while pressed. On release it plays a click and calls the profile
 * controller's Facebook share, Facebook invite or Google share method, according to its type.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
public class SocialButton : MonoBehaviour {
	public DragoonProfile myController;
	public FbSocialType type;
	UISprite mySprite;
	
	public enum FbSocialType { share, invite, googleShare};
	// Use this for initialization
	void Start () {
		mySprite = GetComponent<UISprite>();
	}
	
	void OnPress(bool pressed)
	{
		if(pressed)
		{
			mySprite.color = Color.gray;
		}
		else
		{
			mySprite.color = Color.white;
			MasterAudio.PlaySoundAndForget("Click");
			switch(type)
			{
			case FbSocialType.share:
				myController.shareFB();
				break;
			case FbSocialType.invite:
				myController.reqFB();
				break;
			case FbSocialType.googleShare:
				myController.shareG();
				break;
			}
		}
	}
}
