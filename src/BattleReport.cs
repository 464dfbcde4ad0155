/*
 * Shows the end-of-battle results and reports the battle to the server. OnEnable resets the
 * labels, raises the local best score and distance, counts score, coin and distance up, lists
 * kills per group, shows each deck pet's level and xp bar, and sends a comma-separated report.
 * OnBattleReport handles the reply. It credits coins, adds kills to the achievement counters,
 * counts battle xp up and starts PetXpUp for each occupied pet slot. On failure, OnConfirmResend
 * sends the same report again. PetXpUp reads the levels that OnEnable stored in petStartLv.
 */
using UnityEngine;
using System.Collections;
using ZallaDexLogin;
using SimpleJSON;

public class BattleReport : MBehaviour
{
	public UILabel score;
	public UILabel coin;
	public UILabel distance;
	public UILabel xp;
	public GalleryTab gallery;
	
	/// <summary>
	/// Index 0 is the left pet slot and 1 the right; petSprite, petLvl and petStartLv use the same
	/// indexing.
	/// </summary>
	public UISprite[] xpBar = new UISprite[2];
	public UI2DSprite[] petSprite = new UI2DSprite[2];
	public UILabel[] petLvl = new UILabel[2];
	/// <summary>
	/// Each pet's level when the screen opened. PetXpUp adds the number of whole bars crossed to
	/// this value to get the level it shows during the animation.
	/// </summary>
	int[] petStartLv = new int[2];
    int[] petStartXp = new int[2];
    /// <summary>
    /// One label per kill group, matching mobKilled[0] and mobKilled[1].
    /// </summary>
    public UILabel[] killList = new UILabel[2];
	
	void OnEnable()
	{
		DragoonTown.instance.ShowHUD();
		score.text = "0";
		coin.text = "0";
		distance.text = "0";
		xp.text = "0";
		
		// Best score and distance are raised here before the server replies, and again in
		// OnBattleReport, where the check then finds nothing more to raise.
		if(BattleController.Report.score > DragoonSave.instance.score)
        {
            DragoonSave.instance.score = BattleController.Report.score;
        }
		if(BattleController.Report.distance > DragoonSave.instance.distance)
        {
            DragoonSave.instance.distance = BattleController.Report.distance;
        }
		
		// The three counters run at the same time, and each takes about one second at the default
		// speed.
		StartCoroutine(numberUp(score, BattleController.Report.score));
		StartCoroutine(numberUp(coin, BattleController.Report.coin));
		StartCoroutine(numberUp(distance, BattleController.Report.distance));
        
		for(int i = 0; i < 2; i++)
        {
            var killedStr = new System.Text.StringBuilder();
            // Each line holds the localized mob name, a space and the kill count. A group with no
            // entries leaves its label empty.
            for(int j = 0; j < BattleController.Report.mobKilled[i].Count; j++)
            {
                killedStr.Append(TextLocalization.Language.text(BattleController.Report.mobKilled[i].getKeyAt(j))).Append(' ').Append((string)BattleController.Report.mobKilled[i][j]).Append('\n');
            }
            killList[i].text = killedStr.ToString();
        }
		
		// The report holds fifteen values: score, coin, distance, bomb, then six group-0 kill
		// counts and five group-1 kill counts, joined by commas with no trailing comma.
		// OnConfirmResend builds the same string, so the two must change together.
		System.Text.StringBuilder report = new System.Text.StringBuilder();
		
		report.Append(BattleController.Report.score).Append(',');
		report.Append(BattleController.Report.coin).Append(',');
		report.Append(BattleController.Report.distance).Append(',');
		report.Append(BattleController.Report.bomb).Append(',');
		report.Append(BattleController.Report.mobKilled[0]["imp"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[0]["gargoyle"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[0]["harpy"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[0]["devil"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[0]["chimera"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[0]["drake"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[1]["fairy"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[1]["whelp"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[1]["serpent"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[1]["golem"].AsInt).Append(',');
		report.Append(BattleController.Report.mobKilled[1]["dragon"].AsInt);
		
		Pet pet;
		for(int i = 0; i < 2; i++)
		{
			// A pet id below 1 in the first deck marks an empty slot, whose bar is hidden.
			// OnBattleReport starts PetXpUp only for ids above 0, which are the same slots.
			if(PlayerProfile.DeckList[0].pets[i] < 1)
			{
				xpBar[i].gameObject.SetActive(false);
			}
			else
			{
				xpBar[i].gameObject.SetActive(true);
				
				pet = i == 0 ? DragoonSave.leftPet : DragoonSave.rightPet;
				
				petLvl[i].text = "Lv" + pet.level.ToString();
				
				// The pet type string holds a two-digit number at index 1 and a rank digit at
				// index 4. Each number has two gallery entries, with the rank-2 entry right after
				// the other. For example, number 03 gives position 6, and rank 2 makes it 7.
				int spritePos = 2 * int.Parse(pet.type.Substring(1,2));
				if(int.Parse(pet.type.Substring(4,1)) == 2)
				{
					spritePos += 1;
					// Rank 2 pets use a step of 20 in XpFill, others 10; the fill is progress
					// within the current level.
					xpBar[i].fillAmount = PetTab.XpFill(pet.xp, pet.level, 20);
				}
				else
				{
					xpBar[i].fillAmount = PetTab.XpFill(pet.xp, pet.level, 10);
				}
				
				// The pet image copies the sprite, size and local position of the matching gallery
				// button.
				petSprite[i].sprite2D = gallery.buttons[spritePos].itemSprite.sprite2D;
				petSprite[i].width = gallery.buttons[spritePos].itemSprite.width;
				petSprite[i].height = gallery.buttons[spritePos].itemSprite.height;
				petSprite[i].transform.localPosition = gallery.buttons[spritePos].itemSprite.transform.localPosition;
				
				petStartLv[i] = pet.level;
				petStartXp[i] = pet.xp;
			}
		}
		
		Loading.Show();
		PlayerProfile.reportBattle(report.ToString(), OnBattleReport);
	}
	
	/// <summary>
	/// Counts a label from startNumber to endNumber by interpolation, truncating to int each frame.
	/// On the last frame the timer has reached 1, Lerp clamps, and the label shows exactly
	/// endNumber.
	/// </summary>
	IEnumerator numberUp(UILabel label, int endNumber, int startNumber = 0, float speed = 1f)
	{
		float timer = 0;

        while (timer < 1f)
        {
            timer += Time.deltaTime * speed;
            label.text = ((int)Mathf.Lerp(startNumber, endNumber, timer)).ToString();
            yield return null;
        }
        
	}
	
	/// <summary>
	/// Adds xp to the pet in the given slot (0 = left, 1 = right), raises its level while xp meets the
	/// requirement, stores it back, then animates the bar.
	/// </summary>
	IEnumerator PetXpUp(int slot, int xp)
	{
		Pet pet = slot == 0 ? DragoonSave.leftPet : DragoonSave.rightPet;
		
		pet.xp += xp;
		int rank = int.Parse(pet.type.Substring(4,1));
		
		// pet.xp is never reduced, so the total xp is compared against the requirement for each
		// successive level.
		while(pet.xp >= PetTab.XpReq(pet.level, rank == 2 ? 20 : 10))
		{
			pet.level ++;
		}
		
		if(slot == 0)
		{
			DragoonSave.leftPet = pet;
		}
		else
		{
			DragoonSave.rightPet = pet;
		}
		
		float newFill = PetTab.XpFill(pet.xp, pet.level, rank == 2 ? 20 : 10);
		
		// Each level gained adds a whole bar to the target fill, so the target can exceed 1. For
		// example, ending at level 4 with fill 0.2 after starting at level 3 gives 1.2.
		newFill += (pet.level - petStartLv[slot]) * 1f;
		
		float startfill = xpBar[slot].fillAmount;
		float timer = 0;
		
		while(timer < 1f)
		{
			timer += Time.deltaTime;
			float finalFill = Mathf.Lerp(startfill, newFill, timer);
			int lvlUpCount = 0;
			// Whole bars are peeled off the interpolated fill, and each counts as one level
			// gained. At 1.2 the bar shows 0.2 and the label shows the start level plus one.
			while(finalFill >= 1f)
			{
				finalFill -= 1;
				lvlUpCount ++;
			}
			xpBar[slot].fillAmount = finalFill;
			
			petLvl[slot].text = "Lv" + (petStartLv[slot] + lvlUpCount).ToString();
			
			yield return null;
		}
	}
	
	void OnDisable()
	{
		DragoonTown.instance.ReturnToTown();
	}
	
	void OnBattleReport(string error, string message)
	{
		Loading.Hide();
		// Coins, bests and kill achievements are credited only when the reply carries no error.
		if(error != null)
		{
			ConfirmationWindow.Create(TextLocalization.Language.text("reportFail"), OnConfirmResend);
		}
		else
		{
			DragoonSave.earnCurrency(InGameCurrency.coin, BattleController.Report.coin);
			
			if(BattleController.Report.score > DragoonSave.instance.score)
            {
                DragoonSave.instance.score = BattleController.Report.score;
            }
			if(BattleController.Report.distance > DragoonSave.instance.distance)
            {
                DragoonSave.instance.distance = BattleController.Report.distance;
            }
			
			// Each kill count above zero is added to the achievement counter of the same name.
			// These keys must match the ones used in the report string.
			if(BattleController.Report.mobKilled[0]["imp"].AsInt > 0)
				PlayerProfile.Achieve["imp"].AsInt = (PlayerProfile.Achieve["imp"].AsInt + BattleController.Report.mobKilled[0]["imp"].AsInt);
			if(BattleController.Report.mobKilled[0]["gargoyle"].AsInt > 0)
				PlayerProfile.Achieve["gargoyle"].AsInt = (PlayerProfile.Achieve["gargoyle"].AsInt + BattleController.Report.mobKilled[0]["gargoyle"].AsInt);
			if(BattleController.Report.mobKilled[0]["harpy"].AsInt > 0)
				PlayerProfile.Achieve["harpy"].AsInt = (PlayerProfile.Achieve["harpy"].AsInt + BattleController.Report.mobKilled[0]["harpy"].AsInt);
			if(BattleController.Report.mobKilled[0]["devil"].AsInt > 0)
				PlayerProfile.Achieve["devil"].AsInt = (PlayerProfile.Achieve["devil"].AsInt + BattleController.Report.mobKilled[0]["devil"].AsInt);
			if(BattleController.Report.mobKilled[0]["chimera"].AsInt > 0)
				PlayerProfile.Achieve["chimera"].AsInt = (PlayerProfile.Achieve["chimera"].AsInt + BattleController.Report.mobKilled[0]["chimera"].AsInt);
			if(BattleController.Report.mobKilled[0]["drake"].AsInt > 0)
				PlayerProfile.Achieve["drake"].AsInt = (PlayerProfile.Achieve["drake"].AsInt + BattleController.Report.mobKilled[0]["drake"].AsInt);
				
			if(BattleController.Report.mobKilled[1]["fairy"].AsInt > 0)
				PlayerProfile.Achieve["fairy"].AsInt = (PlayerProfile.Achieve["fairy"].AsInt + BattleController.Report.mobKilled[1]["fairy"].AsInt);
			if(BattleController.Report.mobKilled[1]["whelp"].AsInt > 0)
				PlayerProfile.Achieve["whelp"].AsInt = (PlayerProfile.Achieve["whelp"].AsInt + BattleController.Report.mobKilled[1]["whelp"].AsInt);
			if(BattleController.Report.mobKilled[1]["serpent"].AsInt > 0)
				PlayerProfile.Achieve["serpent"].AsInt = (PlayerProfile.Achieve["serpent"].AsInt + BattleController.Report.mobKilled[1]["serpent"].AsInt);
			if(BattleController.Report.mobKilled[1]["golem"].AsInt > 0)
				PlayerProfile.Achieve["golem"].AsInt = (PlayerProfile.Achieve["golem"].AsInt + BattleController.Report.mobKilled[1]["golem"].AsInt);
			if(BattleController.Report.mobKilled[1]["dragon"].AsInt > 0)
				PlayerProfile.Achieve["dragon"].AsInt = (PlayerProfile.Achieve["dragon"].AsInt + BattleController.Report.mobKilled[1]["dragon"].AsInt);
			
			// The reply is a JSON object; its battleXP field drives the xp counter and its petXP
			// field is given to each PetXpUp.
			JSONClass reply = (JSONClass)SimpleJSON.JSONNode.Parse(message);
			int battleXP = reply["battleXP"].AsInt;
			int petXP = reply["petXP"].AsInt;
			
			StartCoroutine(numberUp(xp, battleXP));
			
			for(int i = 0; i < 2; i++)
			{
				if(PlayerProfile.DeckList[0].pets[i] > 0)
				{
					StartCoroutine(PetXpUp(i, petXP));
				}
			}
			
			// The item entry is set to the report's bomb value only when the player already has
			// that entry.
			if(PlayerProfile.ItemList["CONSUM009C"] != null)
				PlayerProfile.ItemList["CONSUM009C"].AsInt = BattleController.Report.bomb;
			
			// A play counter kept in PlayerPrefs starts at 1 on the first successful report. Up to
			// 25 plays an interstitial ad shows with a 25% chance, and 40% after that.
			int playCount = 1;
			if(PlayerPrefs.HasKey("playCount"))
			{
				playCount = PlayerPrefs.GetInt("playCount") + 1;
			}
			PlayerPrefs.SetInt("playCount", playCount);
			
			if(playCount <= 25)
			{
				if(Random.value < 0.25f)
				{
					TelroTro.AdsController.showInterstitial();
				}
			}
			else
			{
				if(Random.value < 0.4f)
				{
					TelroTro.AdsController.showInterstitial();
				}
			}
		}
		
	}
	
	/// <summary>
	/// A new failure brings the confirmation up again, so the player can keep retrying until a send
	/// succeeds or they decline.
	/// </summary>
	void OnConfirmResend(bool confirm)
	{
		if(confirm)
		{
			System.Text.StringBuilder report = new System.Text.StringBuilder();
			
			report.Append(BattleController.Report.score).Append(',');
			report.Append(BattleController.Report.coin).Append(',');
			report.Append(BattleController.Report.distance).Append(',');
			report.Append(BattleController.Report.bomb).Append(',');
			report.Append(BattleController.Report.mobKilled[0]["imp"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[0]["gargoyle"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[0]["harpy"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[0]["devil"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[0]["chimera"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[0]["drake"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[1]["fairy"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[1]["whelp"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[1]["serpent"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[1]["golem"].AsInt).Append(',');
			report.Append(BattleController.Report.mobKilled[1]["dragon"].AsInt);
			
			Loading.Show();
			PlayerProfile.reportBattle(report.ToString(), OnBattleReport);
		}
	}
}
