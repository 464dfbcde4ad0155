/*
 * Pet management tab. It lays out one PetButton per owned pet, shows the selected pet's
 * description and experience bar, and edits the first deck's left and right pet slots or abandons
 * a pet through server requests. The static instance lets PetButton reach it. selectedPet is -1
 * until a button is pressed, and Left, Right and Abandon do nothing while it is. Each request
 * shows the loading overlay; its callback hides the overlay and, on success, rebuilds the buttons.
 * After deck edits, the two town hatchlings are shown, reskinned or hidden to match the slots.
 */
using UnityEngine;

public class PetTab : MonoBehaviour {
	
	public static PetTab instance;
	public GalleryTab gallery;
	public UILabel desLabel;
	public UISprite xpBar;
	public GameObject buttonTemplate;
	public UIPanel scrollView;
	
	/// <summary>
	/// Starts empty, so the first Refresh clones every button it needs.
	/// </summary>
	PetButton[] buttons = new PetButton[0];
	int selectedPet;
	ZallaDexLogin.Pet pet{get{return ZallaDexLogin.PlayerProfile.PetList[selectedPet];}}
	void Awake()
	{
		instance = this;
	}
	
	
	void OnEnable()
	{
		// Clears the selection and detail view each time the tab opens, then resets the scroll
		// view to its starting offset.
		selectedPet = -1;

		desLabel.text = string.Empty;
		xpBar.gameObject.SetActive(false);
		Refresh ();
		scrollView.transform.localPosition = new Vector3(-114,11,0);
		scrollView.clipOffset = new Vector2(110.9794f,0);
	}
	
	void Refresh()
	{
		if( ZallaDexLogin.PlayerProfile.PetList.Length == 0)
		{
			buttonTemplate.SetActive(false);
			// Index 0 is the template, which is hidden rather than destroyed; the pool starts
			// empty again.
			for( int i = 1; i < buttons.Length; ++i)
			{
				Destroy(buttons[i].gameObject);
			}
			buttons = new PetButton[0];
			return ;
		}
		buttonTemplate.SetActive(true);
		PetButton[] newButtons = new PetButton[ZallaDexLogin.PlayerProfile.PetList.Length];
		newButtons[0] = buttonTemplate.GetComponent<PetButton>();
		Vector3 localPos = buttonTemplate.transform.localPosition;
		Transform panelTrans = scrollView.transform;
		// Buttons fill a two-row grid column by column: column i/2 sits 143 units right per
		// column, and odd indices sit 140 lower. Index 3 lands in column 1, lower row, and index 4
		// in column 2, upper row.
		for( int i = 1; i < newButtons.Length; ++i)
		{
			if( buttons.Length <= i )
			{
				newButtons[i]                   = ((GameObject)Instantiate(buttonTemplate)).GetComponent<PetButton>();
			}
			else
			{
				newButtons[i] = buttons[i];
			}
	        Transform t               = newButtons[i].transform;
	        t.parent                  = panelTrans;
	        t.localPosition           = localPos;
	        t.localScale              = Vector3.one;
	        t.localPosition += Vector3.right * ( 143 * (i/2));
	        if( i%2 == 1)
	        	t.localPosition += Vector3.up * (-140);
			
		}
		for( int i = newButtons.Length; i < buttons.Length; ++i)
		{
			Destroy(buttons[i].gameObject);
		}
		buttons = newButtons;
		for( int i = 0; i < buttons.Length; ++i)
		{
			// Each button gets its own index, so buttons and PetList stay in the same order.
			buttons[i].Setup(i);
		}
	}
	
	public void Select(int _pet)
	{
		selectedPet = _pet;
		desLabel.text = TextLocalization.Language.text(pet.type) + " (Lv"+pet.level+")\n"+TextLocalization.Language.text(pet.type+"des");
		xpBar.gameObject.SetActive(true);
		
		int variant = int.Parse(pet.type.Substring(4,1));
		// The character at position 4 of the type sets the level cap: 2 gives 20, and any other
		// digit gives 10.
		xpBar.fillAmount = XpFill(pet.xp, pet.level, (variant==2)?20:10);
	}
	
	public void Left()
	{
		if(selectedPet ==  -1)
			return;
		ZallaDexLogin.Deck toEdit = ZallaDexLogin.PlayerProfile.DeckList[0];
		// A pet fills at most one slot. Pressing Left on the pet already there empties the slot
		// (0). Otherwise the pet moves there and leaves the right slot if it held it.
		if( pet.id == ZallaDexLogin.PlayerProfile.DeckList[0].pets[0])
		{
			toEdit.pets[0] = 0;
		}
		else
		{
			toEdit.pets[0] = pet.id;
			if( toEdit.pets[1] == pet.id)
				toEdit.pets[1] = 0;
		}
		Loading.Show();
		ZallaDexLogin.PlayerProfile.editDeck(toEdit.id,toEdit, OnDeckUpdated);
	}
	
	public void Right()
	{
		if(selectedPet ==  -1)
			return;
		ZallaDexLogin.Deck toEdit = ZallaDexLogin.PlayerProfile.DeckList[0];
		// Mirror of Left for the right slot, which also clears the left slot if it held this pet.
		if( pet.id == ZallaDexLogin.PlayerProfile.DeckList[0].pets[1])
		{
			toEdit.pets[1] = 0;
		}
		else
		{
			toEdit.pets[1] = pet.id;
			if( toEdit.pets[0] == pet.id)
				toEdit.pets[0] = 0;
		}
		Loading.Show();
		ZallaDexLogin.PlayerProfile.editDeck(toEdit.id,toEdit, OnDeckUpdated);
	}
	
	public void Abandon()
	{
		if(selectedPet ==  -1)
			return;
		// Pets in either slot of the first deck cannot be abandoned, so a fading red floating
		// message is shown instead of the confirmation.
		if(pet.id == ZallaDexLogin.PlayerProfile.DeckList[0].pets[0] || pet.id == ZallaDexLogin.PlayerProfile.DeckList[0].pets[1])
		{
			TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text("cannotAbandon"),60, new Vector3(0.5f*Screen.width,0.8f*Screen.height)
				,new TextEffectPackage(new TextColorTween( new Color(1,1,1,0),new Color(1,.2f,.2f,1),3.8f)
					,new TextScaleTween(.3f,1,3.8f)
					,new TextPositionTween(new Vector3(0,50),Vector3.zero,3.8f))
				,.7f
				,new TextEffectPackage(  new TextColorTween(new Color(1,.2f,.2f,1),new Color(1,.5f,.5f,0),3f) ) ) ;
			return;
		}
		ConfirmationWindow.Create(TextLocalization.Language.text("confirmAbandon"), OnConfirmAbandon);
	}
	
	void OnConfirmAbandon(bool confirm)
	{
		if(confirm)
		{
			Loading.Show();
			ZallaDexLogin.PlayerProfile.petQuery(new ZallaDexLogin.PetQuery(ZallaDexLogin.PetAction.updateStatus,pet.id,99),OnAbandon);
		}
	}
	
	void OnAbandon(string error, string message)
	{
		Loading.Hide();
		if(error == null)
		{
			selectedPet = -1;
			desLabel.text = string.Empty;
			xpBar.gameObject.SetActive(false);
			Refresh();
		}
	}
	
	void OnDeckUpdated(string error, string message)
	{
		Loading.Hide();
		if(error == null )
		{
			Refresh();
		}
		// Runs whether or not the edit succeeded. An empty slot (0) hides its hatchling, and a
		// filled one takes the saved pet's skin and walks into town if it was hidden. The left
		// slot uses hatchling 0 and the right slot hatchling 1.
		if(ZallaDexLogin.PlayerProfile.DeckList[0].pets[0] == 0)
		{
			if(DragoonTown.instance.hatchlings[0].gameObject.activeSelf)
			{
				DragoonTown.instance.hatchlings[0].gameObject.SetActive(false);
			}
		}
		else
		{
			DragoonTown.instance.hatchlings[0].SetSkin(DragoonSave.leftPet.type);
			if(!DragoonTown.instance.hatchlings[0].gameObject.activeSelf)
			{
				DragoonTown.instance.hatchlings[0].GoToTown(new Vector3(-8,-41.2f,-10),new Vector3(-2.27f,-35.93f,-10));
			}
		}
		if(ZallaDexLogin.PlayerProfile.DeckList[0].pets[1] == 0)
		{
			if(DragoonTown.instance.hatchlings[1].gameObject.activeSelf)
			{
				DragoonTown.instance.hatchlings[1].gameObject.SetActive(false);
			}
		}
		else
		{
			DragoonTown.instance.hatchlings[1].SetSkin(DragoonSave.rightPet.type);
			if(!DragoonTown.instance.hatchlings[1].gameObject.activeSelf)
			{
				DragoonTown.instance.hatchlings[1].GoToTown(new Vector3(8,-41.2f,-10),new Vector3(2.618f,-36.878f,-10));
			}
		}
	}
	//10 20 maxLevel
	public static float XpReq( int lvl, int maxLvl)
	{
		// Gives the cumulative xp at which a level ends, growing in three bands. Below the cap,
		// level 1 ends at 25, level 10 at 925, level 11 at 1220, level 20 at 5000 and level 21 at
		// 5755. At or past the cap the value is infinite, and at level 0 or below it is 0.
		if( lvl >= maxLvl)
			return float.PositiveInfinity;
		if( lvl <= 0 ) return 0.0f;
		else if( lvl <= 10 ) return 10*lvl + (1+lvl)*lvl*15/2;
		else if( lvl <= 20 ) return 20*lvl + (1+lvl)*lvl*25/2 - 650;
		else   		         return 20*lvl + (1+lvl)*lvl*35/2 - 2750;
	}
	// The fill is the xp gained beyond the previous level's total, divided by the size of the
	// current level. At the level cap XpReq returns infinity, so the fill becomes 0.
	public static float XpFill( int xp, int lvl, int maxLvl)
	{
		// With cap 10, level 2 and 40 xp, the fill is (40-25)/(65-25) = 0.375 of the bar.
		return (xp - XpReq(lvl-1, maxLvl)) / (XpReq(lvl, maxLvl) - XpReq(lvl-1, maxLvl));
	}
}
