/*
 * Covers the town panels: pets and deck slots, egg hatching, the gallery, training, tavern
 * missions, the daily check-in, trophies and the guild. Each test reaches the town, then changes
 * the server account through Account, so the client reads it back as it would on signing in.
 * Panels are driven with Press, which leaves half a second after each tap for tweens and server
 * replies. Asserts compare the server state in LocalServer with both the HUD labels and the panel
 * fields.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

public class TownTests : TestHost {
	[Fact]
	public void PetsGoLeftAndRightIntoTheDeckAndTheTownAndOnlyAPetOutsideTheDeckIsReleased () {
		StartShooterInTown();
		Account(a => {
			a["pets"].Add(JSONNode.Parse("{\"id\": 101, \"type\": \"P03_1\", \"level\": 1, \"xp\": 0}"));
			a["pets"].Add(JSONNode.Parse("{\"id\": 102, \"type\": \"P05_2\", \"level\": 2, \"xp\": 30}"));
		});
		// The deck node holds pet IDs by slot, with 0 for an empty slot, and is read after each
		// press to see how the slots change.
		JSONNode deck = LocalServer.Player["decks"][0]["pets"];
		// Left puts the selected pet, 101, into slot 0 and shows its hatchling in town; Right
		// below puts 102 into slot 1.
		Press("Pets", "PetButton", "Left");
		Assert.Equal(Text("P03_1") + " (Lv1)\n" + Text("P03_1des"), Get<PetTab>().desLabel.text);
		Assert.Equal(101, deck[0].AsInt);
		Assert.True(Town.hatchlings[0].gameObject.activeSelf);
		Press("PetButton(Clone)", "Right");
		Assert.Equal(102, deck[1].AsInt);
		Assert.True(Town.hatchlings[1].gameObject.activeSelf);
		Assert.Contains("L", Program.Labels());
		Assert.Contains("R", Program.Labels());

		// A pet in a deck slot cannot be released: the refusal text shows and there is no yes
		// button.
		Press("Release");
		Assert.Contains(Text("cannotAbandon"), Program.Labels());
		Assert.Null(Program.Tappable("yes"));
		// Right again takes 102 out of slot 1, setting the slot to 0, after which the release is
		// confirmed and one pet is left.
		Press("Right");
		Assert.Equal(0, deck[1].AsInt);
		Assert.False(Town.hatchlings[1].gameObject.activeSelf);
		Press("Release", "yes");
		Assert.Equal(1, LocalServer.Player["pets"].Count);
		Assert.Null(Program.Tappable("PetButton(Clone)"));

		// With two pets listed, all go elsewhere; then two are gained and the tab shows both.
		void Gain (int id, string type) { Account(a => a["pets"].Add(JSONNode.Parse("{\"id\": " + id + ", \"type\": \"" + type + "\", \"level\": 1, \"xp\": 0}"))); }
		Gain(103, "P01_1");
		Press("Pets");
		Assert.NotNull(Program.Tappable("PetButton(Clone)"));
		// Emptying the pet list and the deck slot leaves the tab with no pet buttons at all.
		Account(a => { a["pets"] = new JSONArray(); a["decks"][0]["pets"][0].AsInt = 0; });
		Press("Pets");
		Assert.Null(Program.Tappable("PetButton"));
		Gain(104, "P02_1");
		Gain(105, "P04_2");
		Press("Pets", "PetButton(Clone)");
		// The tapped button describes P04_2 at level 1, not the earlier gain P02_1.
		Assert.Equal(Text("P04_2") + " (Lv1)\n" + Text("P04_2des"), Get<PetTab>().desLabel.text);
	}

	[Fact]
	public void EggsHatchARandomPetForATicketFirstThenForCoinsOrGemsAndTooFewGemsSaySo () {
		StartShooterInTown();
		Account(a => { a["stats"]["tickC"].AsInt = 1; a["stats"]["coin"].AsInt = 3000; });
		Press("Eggs");
		EggBuyButton egg = Get<EggBuyButton>();
		Assert.Contains(Text("tickC") + "：1", Program.Labels());
		// A ticket is spent before coins, so the first hatch takes tickC from 1 to 0.
		Press("EggCoin", "yes");
		Run(1);
		string type = PlayerProfile.LastPet.type;
		Assert.Equal(0, LocalServer.Stats["tickC"].AsInt);
		Assert.Equal(type, (string)LocalServer.Player["pets"][0]["type"]);
		Assert.Equal("Base.GG02", egg.eggAnim.state);
		Assert.Equal(type, egg.petSprite.sprite.name);
		Assert.Equal(1, PlayerProfile.GalleryList[type].AsInt);
		Assert.Contains(Text("newPet") + "[0000D4]" + Text(type), Program.Labels());
		Assert.DoesNotContain("Loading...", Program.Labels());
		Assert.Equal(Text("buy"), egg.myLabel.text);

		Press("EggCoin", "yes");
		Run(1);
		Press("EggGem", "yes");
		Run(8);
		// After the ticket hatch, one coin hatch and one gem hatch, coins have gone from 3000 to
		// 500 and gems to 0, making three pets in all.
		Assert.Equal(500, LocalServer.Stats["coin"].AsInt);
		Assert.Equal(0, LocalServer.Stats["gem"].AsInt);
		Assert.Equal(new[] { "500", "0" }, new[] { Town.coinLabel.text, Town.gemLabel.text });
		Assert.Equal(3, LocalServer.Player["pets"].Count);
		Assert.True(LocalServer.Player["gallery"][type].AsInt >= 1);
		// With no gems left, the gem egg shows the cannot-afford text and offers no yes button.
		Press("EggGem");
		Assert.Null(Program.Tappable("yes"));
		Assert.Contains(Text("cannotAffordGem"), Program.Labels());
	}

	[Fact]
	public void TheGalleryUnlocksTheOwnedTypesEachWithItsDescription () {
		StartShooterInTown();
		Account(a => { a["gallery"]["P03_1"].AsInt = 1; a["gallery"]["P14_2"].AsInt = 2; });
		Press("Gallery");
		GalleryTab gallery = Get<GalleryTab>();
		// Owned types show their sprite in white and unowned ones in black; an unowned type's
		// description is empty.
		Assert.Equal(Color.white, gallery.buttons[6].itemSprite.color);
		Assert.Equal(Color.white, gallery.buttons[29].itemSprite.color);
		Assert.Equal(Color.black, gallery.buttons[0].itemSprite.color);
		Press("P00_1");
		Assert.Equal("", gallery.desLabel.text);
		Press("P14_2");
		Assert.Equal(Text("P14_2des"), gallery.desLabel.text);
	}

	[Fact]
	public void TrainingBuysStatsAndSkillsWithCoinsUpToTheLevelGateTheCoinsAndTheCap () {
		StartShooterInTown();
		Account(a => a["stats"]["coin"].AsInt = 2000);
		Press("Training");
		TrainingGround training = Get<TrainingGround>();
		// The first stat level costs 200; after one level, the level gate shows lowLvl and hides
		// Train.
		Assert.Equal("200", training.priceLabel.text);
		Press("Train", "yes");
		JSONNode hero = LocalServer.Player["heroes"][0];
		Assert.Equal(2, hero["stats"][0].AsInt);
		Assert.Equal("Lv 2", training.elementLvlLabel[0].text);
		Assert.Equal(Text("lowLvl"), training.buyButtonLabel.text);
		Assert.Null(Program.Tappable("Train"));

		Press("Element3");
		Assert.Equal("1,000", training.priceLabel.text);
		// The skill costs 1,000, so 2000 - 200 - 1000 leaves 800, which is below the next price
		// and brings up lowCoin.
		Press("Train", "yes");
		Assert.Equal(1, hero["skill"][0].AsInt);
		Assert.Equal(800, LocalServer.Stats["coin"].AsInt);
		Assert.Equal("800", Town.coinLabel.text);
		Assert.Equal(Text("lowCoin"), training.buyButtonLabel.text);

		// A skill already at rank 12 shows maxRank and "--" in place of a price.
		Account(a => a["heroes"][0]["skill"][1].AsInt = 12);
		Press("Element4");
		Assert.Equal(Text("maxRank"), training.buyButtonLabel.text);
		Assert.Equal("--", training.priceLabel.text);
	}

	[Fact]
	public void TheTavernCollectsACompletedMissionAndShowsTheNext () {
		StartShooterInTown();
		Press("Tavern");
		Tavern tavern = Get<Tavern>();
		Assert.Equal(Text("huntImp") + "\n(0/10)", tavern.missionDes.text);
		Assert.Null(Program.Tappable("Collect"));
		// 12 kills against a target of 10 show as 10/10 and make Collect tappable.
		Account(a => a["achieve"]["imp"].AsInt = 12);
		Press("Tavern");
		Assert.Equal(Text("huntImp") + "\n(10/10)", tavern.missionDes.text);
		// Collecting adds 200 coins to the 1000 and 50 XP, then shows the gargoyle mission with
		// its 300-coin reward.
		Press("Collect");
		Assert.Equal(1200, LocalServer.Stats["coin"].AsInt);
		Assert.Equal(50, LocalServer.Stats["xp"].AsInt);
		Assert.Equal("1,200", Town.coinLabel.text);
		Assert.Equal(Text("huntGargoyle") + "\n(0/10)", tavern.missionDes.text);
		Assert.Equal("300", tavern.coin.text);
		Assert.Null(Program.Tappable("Collect"));
	}

	[Fact]
	public void TheCheckinCollectsOnlyTodayAndTheNextDayMovesTheRowOn () {
		StartShooterInTown();
		Press("Checkin");
		CheckinTab checkin = Get<CheckinTab>();
		Assert.Equal(Text("checkinCount") + "1", checkin.dayLabel.text);
		Assert.Equal("b6", checkin.buttons[0].mySprite.spriteName);
		// On day one, Day 2 only shows its reward as a tooltip; Day 1 adds 500 coins once, and a
		// second tap adds nothing.
		Press("Day2");
		Assert.Equal(Text("CONSUM001C"), UITooltip.shownText);
		Assert.Equal(1000, LocalServer.Stats["coin"].AsInt);
		Press("Day1");
		Assert.Equal(1500, LocalServer.Stats["coin"].AsInt);
		Assert.Equal("1,500", Town.coinLabel.text);
		Assert.True(checkin.buttons[0].tick.enabled);
		Press("Day1");
		Assert.Equal(1500, LocalServer.Stats["coin"].AsInt);

		// Moving the server clock one day ahead and reading the account back makes Day 2
		// collectible and the row count 2.
		LocalServer.ClockOffset = TimeSpan.FromDays(1);
		Account(a => { });
		Press("Checkin");
		Assert.Equal(Text("checkinCount") + "2", checkin.dayLabel.text);
		Press("Day2");
		Assert.Equal(1, LocalServer.Player["items"]["CONSUM001C"].AsInt);
		Assert.Equal(2, LocalServer.Player["checkin"]["row"].AsInt);
		Assert.True(checkin.buttons[1].tick.enabled);
	}

	[Fact]
	public void AnAchievedTrophyCollectsItsRewardOnceAndTheListScrolls () {
		StartShooterInTown();
		Account(a => { a["achieve"]["imp"].AsInt = 120; a["achieve"]["gargoyle"].AsInt = 100; });
		Press("Trophies");
		TrophyPanel trophies = Get<TrophyPanel>();
		TrophyButt row = trophies.buttons[0];
		Assert.Equal(Text("impTrophy"), row.desLabel.text);
		Assert.False(trophies.buttons[2].collectButton.gameObject.activeSelf);
		// UICamera.Tap returns whether the tap was taken, so the later false shows a collected
		// reward is no longer tappable; this first tap adds 1000 coins.
		Assert.True(UICamera.Tap(row.collectButton.gameObject));
		Run();
		Assert.Equal(2000, LocalServer.Stats["coin"].AsInt);
		Assert.Equal("2,000", Town.coinLabel.text);
		Assert.Equal(Text("collected"), row.collectLabel.text);
		Assert.False(UICamera.Tap(row.collectButton.gameObject));

		// Moving the scroll panel to 240 makes row 0 show the next trophy, so rows are reused as
		// the list scrolls; moving back restores the imp row with its collected state.
		trophies.panelTrans.localPosition = new Vector3(0, 240, 0);
		Run(0.1f);
		Assert.Equal(Text("gargoyleTrophy"), row.desLabel.text);
		Assert.Equal(Text("collect"), row.collectLabel.text);
		trophies.panelTrans.localPosition = new Vector3(0, 60, 0);
		Run(0.1f);
		Assert.Equal(Text("impTrophy"), row.desLabel.text);
		Assert.Equal(Text("collected"), row.collectLabel.text);
		// Six more steps scroll far enough that buttons[6] holds the dragon trophy.
		for (int i = 0; i < 6; i++) {
			trophies.panelTrans.localPosition = new Vector3(0, 240, 0);
			Run(0.1f);
		}
		Assert.Equal(Text("dragonTrophy"), trophies.buttons[6].desLabel.text);
	}

	[Fact]
	public void TheGuildHiresAHeroForGemsOrChoosesAnOwnedOneAndTheTownShowsIt () {
		StartShooterInTown();
		Guild guild = Get<Guild>();
		Press("Guild");
		Run(1.5f);
		// A second swipe while the portraits still turn is not taken: the one swiped to stands in front.
		Assert.Null(Program.Run("swipe", "Background", "300", "0"));
		Assert.Null(Program.Run("swipe", "Background", "300", "0"));
		Run(1.5f);
		Assert.Equal(Text("H003des"), guild.charDes.text);
		// An x of -0.47, a y of -0.25 and a scale of 1 are the front place, where H003, the hero
		// swiped to, stands.
		Assert.Equal(new[] { -0.47f, -0.25f, 1f }, new[] { guild.characters[2].transform.localPosition.x, guild.characters[2].transform.localPosition.y, guild.characters[2].character.transform.localScale.x }.Select(f => (float)Math.Round(f, 2)));
		Press("GuildHero2");
		Run(1);
		Assert.Equal(Text("H002des"), guild.charDes.text);
		Press("Hire");
		Assert.Contains(Text("cannotAffordGem"), Program.Labels());
		Assert.Null(Program.Tappable("yes"));
		Account(a => a["stats"]["gem"].AsInt = 30);
		// With 30 gems the hire costs 24 and leaves 6; it adds H002 as the second hero and puts
		// its ID in the deck.
		Press("Hire", "yes");
		Run(4);
		JSONNode a = LocalServer.Player;
		Assert.Equal("H002", (string)a["heroes"][1]["type"]);
		Assert.Equal(a["heroes"][1]["id"].AsInt, a["decks"][0]["hero"].AsInt);
		Assert.Equal(6, a["stats"]["gem"].AsInt);
		Assert.Equal("6", Town.gemLabel.text);
		Assert.True(Town.chars[1].gameObject.activeSelf);
		Assert.False(Town.chars[0].gameObject.activeSelf);

		Press("Guild");
		Run(1.5f);
		Press("GuildHero1");
		Run(1);
		// Choosing an owned hero sets the deck's hero to its ID, 1, closes the guild and swaps the
		// hero shown in town.
		Press("Choose");
		Run(4);
		Assert.Equal(1, a["decks"][0]["hero"].AsInt);
		Assert.True(Town.chars[0].gameObject.activeSelf);
		Assert.False(guild.gameObject.activeSelf);
	}

	/// <summary>Changes the account as play elsewhere would, then the client reads it back as it does on signing in.</summary>
	static void Account (Action<JSONNode> change) {
		change(LocalServer.Player);
		// Fetch runs before UpdateStats, so the stats copied into the save and drawn by updateHUD
		// are the changed ones.
		LocalServer.Fetch();
		DragoonSave.UpdateStats(PlayerProfile.playerStats);
		Town.updateHUD();
	}

	static void Run (float seconds = 0.5f) { EngineHost.RunSeconds(seconds); }
	/// <summary>Taps each in turn, half a second apart, as a player does.</summary>
	static void Press (params string[] names) {
		foreach (string name in names) {
			Tap(name);
			Run();
		}
	}
}
