/*
 * Drives one of two egg-purchase buttons, one priced at 10 gems and one at 2,500 coins. Each uses
 * a matching ticket instead of currency when the player holds one. checkTicket chooses that mode
 * and sets the labels. A release checks affordability, hides the eggs and asks for confirmation.
 * On confirmation the pet draw is requested, and only after it succeeds is the cost paid locally,
 * saved and the opening animation played. useTicket is shared state, so the mode chosen at the
 * last refresh decides both the request and the local payment.
 */
using System.Collections;
using UnityEngine;
using DarkTonic.MasterAudio;
using ZallaDexLogin;
using GameSecurity;

public class EggBuyButton : MonoBehaviour {
	public UILabel myLabel;
	public enum EggEnum {coin2500, gem10}
	/// <summary>
	/// type picks both the price and which ticket count applies.
	/// </summary>
	public EggEnum type;
	public UISprite mySprite;
	
	public UILabel couponCount;
	
	public Animator eggAnim;
	public SpriteRenderer petSprite;
	
	/// <summary>
	/// Set by checkTicket and read in OnPress, OnDialogue and onPetDrawn, so all three follow the
	/// same ticket-or-currency choice until the next refresh.
	/// </summary>
	bool useTicket;
	void OnEnable () {
		checkTicket ();
	}
	
	void checkTicket () {
		// A held ticket takes precedence over paying. With ticketG at 2, the label switches to the
		// use-ticket text and the count shows the localized ticket name, a full-width colon and 2.
		if (type == EggEnum.gem10) {
			if (DragoonSave.instance.ticketG > 0) {
				useTicket = true;
				myLabel.text = TextLocalization.Language.text("useTicket");
				couponCount.text = TextLocalization.Language.text("tickG") + "：" + DragoonSave.instance.ticketG.ToString();
			} else {
				useTicket = false;
				myLabel.text = TextLocalization.Language.text("buy");
				couponCount.text = string.Empty;
			}
		} else if (type == EggEnum.coin2500) {
			if (DragoonSave.instance.ticketC > 0) {
				useTicket = true;
				myLabel.text = TextLocalization.Language.text("useTicket");
				couponCount.text = TextLocalization.Language.text("tickC") + "：" + DragoonSave.instance.ticketC.ToString();
			} else {
				useTicket = false;
				myLabel.text = TextLocalization.Language.text("buy");
				couponCount.text = string.Empty;
			}
		} else {
			useTicket = false;
			myLabel.text = TextLocalization.Language.text("buy");
		}
	}
	
	void OnPress (bool pressed) {
		if (pressed) {
			mySprite.color = Color.gray;
		} else {
			mySprite.color = Color.white;
			MasterAudio.PlaySoundAndForget ("Click");
			
			if (type == EggEnum.gem10) {
				// Holding a ticket skips the currency check entirely.
				if (useTicket || DragoonSave.canAfford (new ItemCost (InGameCurrency.gem, 10))) {
					// The eggs stay hidden while the confirmation window is up; OnDialogue shows
					// them again whatever the answer.
					EggTab.instance.ToggleEgg (false);
					ConfirmationWindow.Create (TextLocalization.Language.text ("confirmBuyEgg"), new GenericCallback<bool> (OnDialogue));
				} else {
					TextEffect.Notice (TextLocalization.Language.text ("cannotAffordGem"));
				}
			} else if (type == EggEnum.coin2500) {
				if (useTicket || DragoonSave.canAfford (new ItemCost (InGameCurrency.coin, 2500))) {
					EggTab.instance.ToggleEgg (false);
					ConfirmationWindow.Create (TextLocalization.Language.text ("confirmBuyEgg"), new GenericCallback<bool> (OnDialogue));
				} else {
					TextEffect.Notice (TextLocalization.Language.text ("cannotAfford"));
				}
			}
		}
	}
	
	void OnDialogue (bool result) {
		EggTab.instance.ToggleEgg (true);
		if (result) {
			if (type == EggEnum.gem10) {
				if (useTicket) {
					// The draw request names the payment as a currency string and an amount: one
					// ticket, or 10 gems.
					PlayerProfile.drawPet (DragoonInit.versionCode, "tickG", 1, 1, new ZallaDexProfileCallback (onPetDrawn));
				} else {
					PlayerProfile.drawPet (DragoonInit.versionCode, "gem", 10, 1, new ZallaDexProfileCallback (onPetDrawn));
				}
				Loading.Show ();
			} else if (type == EggEnum.coin2500) {
				if (useTicket) {
					PlayerProfile.drawPet (DragoonInit.versionCode, "tickC", 1, 1, new ZallaDexProfileCallback (onPetDrawn));
				} else {
					PlayerProfile.drawPet (DragoonInit.versionCode, "coin", 2500, 1, new ZallaDexProfileCallback (onPetDrawn));
				}
				Loading.Show ();
			}
		}
	}
	void onPetDrawn (string error, string message) {
		// A failed draw charges nothing and leaves the ticket state unchanged.
		if (error != null) {
			Loading.Hide ();
			return;
		}
		// The local payment mirrors what was requested and is taken only after the draw succeeds.
		if (type == EggEnum.gem10) {
			if (useTicket) {
				DragoonSave.pay (new ItemCost (InGameCurrency.tickG, 1));
			} else {
				DragoonSave.pay (new ItemCost (InGameCurrency.gem, 10));
			}
		} else if (type == EggEnum.coin2500) {
			if (useTicket) {
				DragoonSave.pay (new ItemCost (InGameCurrency.tickC, 1));
			} else {
				DragoonSave.pay (new ItemCost (InGameCurrency.coin, 2500));
			}
		}
		
		DragoonSave.save ();
		// Refreshes the labels, since paying with the last ticket switches the button back to
		// buying.
		checkTicket ();
		
		StartCoroutine (EggSequence ());
	}
	private IEnumerator EggSequence () {
		// The sprite index comes from the drawn pet's type code. The two digits at positions 1–2
		// give a pair index, which is doubled, and a 2 at position 4 selects the second sprite of
		// the pair. Example: digits "07" and a 2 at position 4 give index 15.
		int spriteIndex = 2 * int.Parse (PlayerProfile.LastPet.type.Substring (1, 2));
		if (int.Parse (PlayerProfile.LastPet.type.Substring (4, 1)) == 2) {
			spriteIndex++;
		}
		petSprite.sprite = EggTab.instance.petSprites [spriteIndex];
		
		eggAnim.SetTrigger ("open");
		// The egg sound plays one second after the open trigger.
		yield return new WaitForSeconds (1f);
		MasterAudio.PlaySoundAndForget ("Egg");
		
		int GG02 = Animator.StringToHash ("Base.GG02");
		// Polls each frame until the animator is entering or already in GG02, and only then
		// removes the loading overlay.
		while (eggAnim.GetNextAnimatorStateInfo (0).nameHash != GG02 && eggAnim.GetCurrentAnimatorStateInfo (0).nameHash != GG02) {
			yield return null;
		}
		
		Loading.Hide ();
		
		// The pet's gallery entry is incremented locally; GalleryTab reads these entries to decide
		// which buttons are lit.
		PlayerProfile.GalleryList [PlayerProfile.LastPet.type].AsInt = PlayerProfile.GalleryList [PlayerProfile.LastPet.type].AsInt + 1;
		
		TextEffect.Notice (TextLocalization.Language.text ("newPet") + "[0000D4]" + TextLocalization.Language.text (PlayerProfile.LastPet.type));
	}
}
