/*
 * Runs the hero-selection screen. Three portraits swing in, the player rotates among them by
 * swiping or selecting, and confirming either keeps an owned hero or buys one for 24 gems.
 * selectedChar holds the browsed index and is written to DragoonSave only after the first deck's
 * hero change succeeds. ShowCharacters and exitSequence animate entry and exit, and RotateChar
 * animates each change. The portraits' activated flags gate swipes: they are cleared during
 * rotation and exit, and set once an entry or turn ends. Buying chains drawHero, a local payment
 * and editDeck, and OnDeckUpdated ends both the buy and the plain switch.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using ZallaDexLogin;
using GameSecurity;

public class Guild : MonoBehaviour {
	/// <summary>
	/// Set true on enable and not cleared by this class.
	/// </summary>
	public static bool Ready = false;
	
	public static Guild instance;
	
	public SpriteRenderer dark;
	public UILabel charDes;
	/// <summary>
	/// Indexed by hero number 0–2, with the rotation math below wrapping indices modulo 3.
	/// </summary>
	public StartPortrait[] characters = new StartPortrait[3];
	public TouchBackground touch;
	
	/// <summary>
	/// The browsed index, which may differ from DragoonSave's saved choice until the deck update
	/// succeeds.
	/// </summary>
	private int selectedChar;
	public UISprite guildUI;
	
	public GameObject buttonConfirm;
	public GameObject buttonBuy;
	
	/// <summary>
	/// Decides which of the confirm and buy buttons is shown.
	/// </summary>
	private bool owned;
	
	void OnEnable () {
		Ready = true;
		instance = this;
		
		selectedChar = DragoonSave.instance.selectedChar;
		
		DragoonTown.instance.ToggleButtons (false);
		DragoonTown.instance.hudSprite.alpha = 0f;
		charDes.text = TextLocalization.Language.text ("H00" + (selectedChar + 1).ToString() + "des");
		// The hero already saved is treated as owned, so confirm is shown at once.
		owned = true;
		buttonConfirm.SetActive (owned);
		buttonBuy.SetActive (!owned);
		
		StartCoroutine (ShowCharacters ());
	}
	
	private IEnumerator ShowCharacters () {
		float timer = 0f;
		
		int c0 = DragoonSave.instance.selectedChar;
		// The two neighbours wrap past 2: with the saved hero at 2, c1 is 0 and c2 is 1.
		int c1 = c0 + 1;
		int c2 = c1 + 1;
		if (c1 > 2) {
			c1 -= 3;
		}
		if (c2 > 2) {
			c2 -= 3;
		}
		// The saved hero is lit, full size and drawn on top; the other two are greyed at 0.6 scale
		// behind it.
		characters [c0].character.color = Color.white;
		characters [c1].character.color = Color.gray;
		characters [c2].character.color = Color.gray;
		characters [c0].character.sortingOrder = 7;
		characters [c1].character.sortingOrder = 6;
		characters [c2].character.sortingOrder = 6;
		characters [c0].character.transform.localScale = Vector3.one;
		characters [c1].character.transform.localScale = Vector3.one * 0.6f;
		characters [c2].character.transform.localScale = Vector3.one * 0.6f;
		guildUI.alpha = 0f;
		dark.enabled = true;
		DragoonTown.instance.chars [DragoonSave.instance.selectedChar].anim.SetBool ("town", false);
		MasterAudio.PlaySoundAndForget ("Wind");
		while (timer < 1f) {
			// timer climbs from 0 to at least 1 over about one second. Lerp clamps its parameter,
			// so the last frame lands exactly on the end positions and alpha.
			timer += Time.deltaTime * 1f;
			dark.color = new Color (0, 0, 0, Mathf.Lerp (0f, 0.7f, timer));
			characters [c0].transform.localPosition = Vector3.Lerp (new Vector3 (-0.47f, -19.89f, 0f)
			                                                        , new Vector3 (-0.47f, -0.25f, 0f), timer);
			characters [c1].transform.localPosition = Vector3.Lerp (new Vector3 (-22.04f, 13.96f, 0f)
			                                                        , new Vector3 (-2.19f, 2.5f, 0f), timer);
			characters [c2].transform.localPosition = Vector3.Lerp (new Vector3 (22.04f, 13.96f, 0f)
			                                                        , new Vector3 (2.19f, 2.5f, 0f), timer);
			DragoonTown.instance.chars [DragoonSave.instance.selectedChar].transform.position = Vector3.Lerp (
				new Vector3 (0f, -36.5f, -10f), new Vector3 (0f, -46.5f, -10f), timer);
			yield return null;
		}
		// The town character is hidden once its slide ends.
		DragoonTown.instance.chars [DragoonSave.instance.selectedChar].gameObject.SetActive (false);
		
		for (int i = 0; i < 3; i++) {
			characters [i].activated = true;			
		}
		
		// Both swipe directions share one handler, which receives the direction as its bool.
		// Subscribing only after the entry motion keeps swipes from acting during it.
		touch.GestureVertical += new GenericCallback<bool> (OnDragSelect);
		touch.GestureHorizontal += new GenericCallback<bool> (OnDragSelect);
		
		timer = 0f;
		while (timer < 1f) {
			// The UI fade runs three times faster, in about a third of a second.
			timer += Time.deltaTime * 3f;
			guildUI.alpha = Mathf.Lerp (0f, 1f, timer);
			yield return null;
		}
	}
	/// <summary>
	/// A right swipe moves to the previous index, wrapping 0 back to 2; none while the portraits
	/// are still turning.
	/// </summary>
	private void OnDragSelect (bool right) {
		// Checking one portrait is enough, because this class only ever sets the three flags
		// together.
		if (!characters [0].activated) {
			return;
		}
		int toLook = selectedChar;
		// A left swipe from 2 gives 3, which wraps to 0.
		toLook += right ? -1 : 1;
		if (toLook < 0) {
			toLook += 3;
		} else if (toLook > 2) {
			toLook -= 3;
		}
		Select (toLook);
	}
	
	public void Select (int idx) {
		if (idx == selectedChar) {
			return;
		}
		
		// way tells which neighbour idx is. A value of 1 or -2 means idx is the previous index
		// cyclically (1 to 0, 0 to 2), which turns clockwise; -1 or 2 turns the other way.
		int way = selectedChar - idx;
		StartCoroutine (RotateChar (way == 1 || way == -2));
		
		characters [selectedChar].character.color = Color.grey;
		characters [selectedChar].character.sortingOrder = 6;
		// The old hero's rune becomes fully transparent; RotateChar fades the new one in after the
		// turn.
		characters [selectedChar].rune.color = new Color (1f, 1f, 1f, 0f);
		// RotateChar was started above but reads selectedChar only in its rune fade, after this
		// assignment, so the rune appears on the new hero.
		selectedChar = idx;
		characters [selectedChar].character.color = Color.white;
		characters [selectedChar].character.sortingOrder = 7;

		charDes.text = TextLocalization.Language.text ("H00" + (idx + 1).ToString() + "des");
		
		owned = DragoonSave.HasHero (selectedChar);
		buttonConfirm.SetActive (owned);
		buttonBuy.SetActive (!owned);
	}
	
	private IEnumerator RotateChar (bool clockwise) {
		// Input is blocked for the whole turn and rune fade.
		for (int i = 0; i < 3; i++) {
			characters [i].activated = false;			
		}
		
		// Start positions and scales are captured first, because the loop below overwrites them
		// every frame.
		Vector3[] oriPos = new Vector3[3];
		for (int i = 0; i < 3; i++) {
			oriPos [i] = characters [i].transform.localPosition;
		}
		Vector3[] oriScale = new Vector3[3];
		for (int i = 0; i < 3; i++) {
			oriScale [i] = characters [i].character.transform.localScale;
		}
		Transform[] charTrans = new Transform[3];
		for (int i = 0; i < 3; i++) {
			charTrans [i] = characters [i].character.transform;
		}
		
		Vector3[] targetPos = new Vector3[3];
		Vector3[] targetScale = new Vector3[3];
		// Clockwise moves each portrait into the next index's place (0 into 1's, 1 into 2's, 2
		// into 0's); the other branch moves each into the previous index's place.
		if (clockwise) {
			targetPos [0] = oriPos [1];
			targetScale [0] = oriScale [1];
			targetPos [1] = oriPos [2];
			targetScale [1] = oriScale [2];
			targetPos [2] = oriPos [0];
			targetScale [2] = oriScale [0];
			
		} else {
			targetPos [0] = oriPos [2];
			targetScale [0] = oriScale [2];
			targetPos [1] = oriPos [0];
			targetScale [1] = oriScale [0];
			targetPos [2] = oriPos [1];
			targetScale [2] = oriScale [1];
		}
		
		float timer = 0f;
		while (timer < 1f) {
			// The turn takes about 0.7 seconds (1 / 1.4), and the rune fade about a quarter
			// second.
			timer += Time.deltaTime * 1.4f;
			for (int i = 0; i < 3; i++) {
				characters [i].transform.localPosition = Vector3.Lerp (oriPos [i], targetPos [i], timer);
				charTrans [i].localScale = Vector3.Lerp (oriScale [i], targetScale [i], timer);
			}
			yield return null;
		}
		timer = 0f;
		while (timer < 1f) {
			timer += Time.deltaTime * 4;
			characters [selectedChar].rune.color = new Color (1f, 1f, 1f, Mathf.Lerp (0f, 1f, timer));
			yield return null;
		}
		for (int i = 0; i < 3; i++) {
			characters [i].activated = true;			
		}
	}
	public void confirmChar () {
		if (owned) {
			SelectCharacter ();
		} else if (DragoonSave.canAfford (new ItemCost (InGameCurrency.gem, 24))) {
			ConfirmationWindow.Create (TextLocalization.Language.text ("confirmBuyHero"), 
			                  new ItemCost (InGameCurrency.gem, 24), new GenericCallback<bool> (OnConfirmBuy));
		} else {
			TextEffect.Notice (TextLocalization.Language.text ("cannotAffordGem"));
		}
	}
	
	private void OnConfirmBuy (bool confirm) {
		if (confirm) {
			Loading.Show ();
			PlayerProfile.drawHero (1, "gem", 24, selectedChar, new ZallaDexProfileCallback (OnHeroBought));
		}
	}
	private void OnHeroBought (string error, string message) {
		if (error != null) {
			Loading.Hide ();
			return;
		}
		
		// On success, the first deck is pointed at the newly drawn hero's id. The gems are paid
		// locally before the deck is sent.
		Deck deck = PlayerProfile.DeckList [0];
		deck.hero = PlayerProfile.LastHero.id;
		// Ownership is rechecked after the draw, so the buttons reflect the purchase even if the
		// deck update then fails.
		owned = DragoonSave.HasHero (selectedChar);
		buttonConfirm.SetActive (owned);
		buttonBuy.SetActive (!owned);

		DragoonSave.pay (new ItemCost (InGameCurrency.gem, 24));
		PlayerProfile.editDeck (deck.id, deck, new ZallaDexProfileCallback (OnDeckUpdated));
	}
	
	private void OnDeckUpdated (string error, string message) {
		Loading.Hide ();
		if (error == null) {
			// The local selection is saved only after the deck update succeeds; on error the
			// screen stays open and says so.
			DragoonSave.instance.selectedChar = selectedChar;
			DragoonSave.save ();
			
			// Removing with new delegate instances works because delegate equality compares the
			// target and the method.
			touch.GestureVertical -= new GenericCallback<bool> (OnDragSelect);
			touch.GestureHorizontal -= new GenericCallback<bool> (OnDragSelect);
			for (int i = 0; i < 3; i++) {
				characters [i].activated = false;			
			}
			guildUI.alpha = 0f;
			StartCoroutine (exitSequence ());
		} else {
			// The first deck goes back to the saved hero, as the server's deck still holds it.
			PlayerProfile.DeckList [0].hero = DragoonSave.GetHeroID (DragoonSave.instance.selectedChar);
			TextEffect.Notice (TextLocalization.Language.text ("offline"));
		}
	}
	
	private void SelectCharacter () {
		// Switching to a different owned hero goes through the deck update. Confirming the hero
		// already saved exits without a call.
		if (DragoonSave.instance.selectedChar != selectedChar) {
							
			Deck deck = PlayerProfile.DeckList [0];
			deck.hero = DragoonSave.GetHeroID (selectedChar);
			
			Loading.Show ();
			PlayerProfile.editDeck (deck.id, deck, new ZallaDexProfileCallback (OnDeckUpdated));
		} else {
			touch.GestureVertical -= new GenericCallback<bool> (OnDragSelect);
			touch.GestureHorizontal -= new GenericCallback<bool> (OnDragSelect);
			for (int i = 0; i < 3; i++) {
				characters [i].activated = false;			
			}
			guildUI.alpha = 0f;
			StartCoroutine (exitSequence ());
		}
	}
	
	private IEnumerator exitSequence () {
		float timer = 0f;
		
		// Uses the saved hero, which at this point matches the confirmed choice, so that portrait
		// is the one lit during exit.
		int c0 = DragoonSave.instance.selectedChar;
		int c1 = c0 + 1;
		int c2 = c1 + 1;
		if (c1 > 2) {
			c1 -= 3;
		}
		if (c2 > 2) {
			c2 -= 3;
		}
		characters [c0].character.color = Color.white;
		characters [c1].character.color = Color.gray;
		characters [c2].character.color = Color.gray;
		
		// The exit starts from wherever the portraits stand now, since rotations may have moved
		// them.
		Vector3[] pos = new Vector3[3];
		pos [0] = characters [c0].transform.localPosition;
		pos [1] = characters [c1].transform.localPosition;
		pos [2] = characters [c2].transform.localPosition;
				
		guildUI.alpha = 0f;
		dark.enabled = true;
		DragoonTown.instance.ReturnFromGuild ();
		MasterAudio.PlaySoundAndForget ("Wind");
		while (timer < 1f) {
			timer += Time.deltaTime * 1f;
			dark.color = new Color (0, 0, 0, Mathf.Lerp (0.7f, 0f, timer));
			
			characters [c0].transform.localPosition = Vector3.Lerp (pos [0]
			                                                        , new Vector3 (-0.47f, -19.89f, 0f), timer);
			characters [c1].transform.localPosition = Vector3.Lerp (pos [1]
			                                                        , new Vector3 (-22.04f, 13.96f, 0f), timer);
			characters [c2].transform.localPosition = Vector3.Lerp (pos [2]
			                                                        , new Vector3 (22.04f, 13.96f, 0f), timer);
			// The town HUD fades back in while the dark overlay fades out.
			DragoonTown.instance.hudSprite.alpha = Mathf.Lerp (0f, 1f, timer);
			yield return null;
		}
		dark.enabled = false;
		OpenPanelButton.Open (null);
	}
}
