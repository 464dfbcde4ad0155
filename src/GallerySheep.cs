/*
 * One slot in the breed gallery. It draws its breed white if the profile's gallery list has an
 * entry for it, and black otherwise. This happens 0.2 seconds after being enabled or when
 * refreshed. Update hides the sprite while the slot is outside the panel's clip region. Pressing
 * an unlocked slot shows the breed name and its sold count.
 */
using UnityEngine;
using SimpleJSON;
public class GallerySheep : MBehaviour {
    SheepSprite sheep;
    UIPanel panel;
    UISprite mySprite;
    bool isVisible;
    string breed;
    bool inited;
	bool unlocked;
    public void SetBreed(string breedName)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        breed = breedName;
    }
    void OnEnable()
    {
        // Component lookups are cached on the first enable only.
        if (!inited)
        {
            mySprite = GetComponent<UISprite>();
            sheep = GetComponent<SheepSprite>();
            panel = transform.parent.GetComponent<UIPanel>();
            inited = true;
        }
        if (breed != null)
        {
            sheep.Toggle(isVisible, true);
            // Nothing is drawn until SetBreed has given the slot a breed.
            Invoke("ShowSheep", 0.2f);
        }
    }
    void ShowSheep()
    {
		unlocked = ZallaDexLogin.PlayerProfile.GalleryList[breed] != null;
		if(unlocked){
			sheep.TurnWhite();
		}
        sheep.Show(breed, true);
		if(!unlocked){
			sheep.TurnBlack();
		}
		sheep.Toggle(isVisible, true);
	}
	public void Refresh(){
		if (breed != null)
        {
			unlocked = ZallaDexLogin.PlayerProfile.GalleryList[breed] != null;
			if(unlocked){
				sheep.TurnWhite();
			}
            sheep.Show(breed, true);
			if(!unlocked){
				sheep.TurnBlack();
			}
			sheep.Toggle(isVisible, true);
        }
	}
    void OnPress(bool pressed)
    {
        if (pressed && unlocked)
            UITooltip.ShowText(TextLocalization.Language.text(breed) + "\n" + TextLocalization.Language.text("sold") + ZallaDexLogin.PlayerProfile.GalleryList[breed].AsInt);
    }
	void Update() {
        Vector4 clip = panel.finalClipRegion;
        Vector3 pos = transform.localPosition;
        // The slot counts as visible only when a box reaching 0.48 of the sprite size from its
        // centre lies inside the clip region. The clip's x and y are its centre, and z and w its
        // width and height. For example, a sprite 100 wide needs its centre at least 48 units
        // inside both side edges.
        Vector2 offset = mySprite.localSize * 0.48f;
        if (pos.x + offset.x <= clip.x + clip.z * 0.5f
            &&pos.x - offset.x >= clip.x - clip.z * 0.5f
            &&pos.y + offset.y <= clip.y + clip.w * 0.5f
            &&pos.y - offset.y >= clip.y - clip.w * 0.5f)
        {
            if (!isVisible)
            {
                isVisible = true;
                sheep.Toggle(true, false);
            }
        }
        else if (isVisible)
        {
            isVisible = false;
            sheep.Toggle(false, false);
        }
	}
}
