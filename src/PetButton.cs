/*
 * One pet cell in the pet tab. It borrows its image, size and offset from a gallery button and
 * marks whether the pet fills the left or right slot of the first deck. The pet is read live from
 * the profile by index, and releasing the cell selects that index in the PetTab singleton.
 */
using UnityEngine;

public class PetButton : MonoBehaviour {
	public UI2DSprite itemSprite;
	public UILabel lrLabel;
	int petIdx;
	UISprite mySprite;
	
	ZallaDexLogin.Pet pet{get{return ZallaDexLogin.PlayerProfile.PetList[petIdx];}}
	// Use this for initialization
	public void Setup(int _pet)
	{
		petIdx = _pet;
		// The gallery index is twice the two digits at positions 1-2 of the type, plus one when
		// the character at position 4 is 2. Digits 03 with a 2 give index 7.
		int galleryIndex = 2 * int.Parse(pet.type.Substring(1,2));
		if(int.Parse(pet.type.Substring(4,1)) ==2)
			galleryIndex++;
		itemSprite.sprite2D = PetTab.instance.gallery.buttons[galleryIndex].itemSprite.sprite2D;
		itemSprite.width = PetTab.instance.gallery.buttons[galleryIndex].itemSprite.width;
		itemSprite.height = PetTab.instance.gallery.buttons[galleryIndex].itemSprite.height;
		itemSprite.transform.localPosition = PetTab.instance.gallery.buttons[galleryIndex].itemSprite.transform.localPosition;

		// Only the first deck is checked: its pets[0] shows as L and its pets[1] as R.
		if(ZallaDexLogin.PlayerProfile.DeckList[0].pets[0] == pet.id)
			lrLabel.text = "L";
		else if( ZallaDexLogin.PlayerProfile.DeckList[0].pets[1] == pet.id)
			lrLabel.text = "R";
		else
			lrLabel.text = string.Empty;
	}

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
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Click");
			mySprite.color = Color.white;
			PetTab.instance.Select(petIdx);
		}
	}
}
