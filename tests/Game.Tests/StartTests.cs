/*
 * Drives the start screen from first launch to the town: language from the system, guest and
 * social sign-ins, the hero carousel, offline and version-gate failures, energy regeneration,
 * resuming after a suspension, and the Android back key. Tests build a scene and advance simulated
 * time with EngineHost.RunSeconds. They check the UI through visible labels and tappable objects,
 * and move LocalServer's clock and stats directly to set up server-side cases.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

public class StartTests : TestHost {
	[Fact]
	public void FirstStartFollowsTheSystemLanguageFliesTheHeroInAndASavedSocialIdHidesTheGuestLogin () {
		// With no saved language, the Japanese system language selects the Japanese logo.
		Application.systemLanguage = SystemLanguage.Japanese;
		ShooterScene.Build();
		EngineHost.RunSeconds(2);
		Assert.Equal("logo_jp", DragoonInit.instance.logo.sprite.name);
		// Two seconds in, the intro has flown the first hero to its resting x of -0.47 and faded
		// the login buttons fully in.
		Assert.Equal(-0.47f, DragoonInit.instance.register.characters[0].transform.localPosition.x, 3);
		Assert.Equal(1f, DragoonInit.instance.loginbuttons.alpha);
		Assert.Contains("Guest login", Program.Labels());

		// A saved player ID with a Facebook ID makes the next start show that ID and offer the
		// social sign-in, with no guest button.
		DragoonSave.instance.playerID = "100007";
		DragoonSave.instance.fbID = "FB1";
		DragoonSave.save();
		SetStatic(typeof(DragoonSave), "_instance", null);
		Application.LoadLevel(0);
		EngineHost.RunSeconds(2);
		Assert.Contains("ID 100007", Program.Labels());
		Assert.Null(Program.Tappable("Guest"));
		Assert.NotNull(Program.Tappable("Facebook"));
	}

	[Fact]
	public void ANewPlayerPicksAHeroBySwipeAndPortraitAndReachesTheTownWithTheAccountsHud () {
		ShooterScene.Build();
		EngineHost.RunSeconds(2);
		Tap("Guest");
		// A swipe during the intro or while the carousel turns is not taken: each hero ends on a place of the three.
		EngineHost.RunSeconds(0.5f);
		// This swipe lands during the intro and is ignored, so the positions read after it are the
		// three resting places.
		UICamera.Swipe(null, new Vector2(-300, 0));
		EngineHost.RunSeconds(1f);
		StartPortrait[] heroes = DragoonInit.instance.register.characters;
		Vector3[] places = heroes.Select(p => p.transform.localPosition).ToArray();
		UICamera.Swipe(null, new Vector2(-300, 0));
		EngineHost.RunSeconds(0.2f);
		// This swipe comes 0.2 s into the turn that the previous swipe started, so only one step
		// is taken and every hero still ends on a recorded place.
		UICamera.Swipe(null, new Vector2(-300, 0));
		EngineHost.RunSeconds(1);
		Assert.Contains("Water Dragoon: fast water shots", Program.Labels());
		Assert.All(heroes, h => Assert.Contains(places, p => (p - h.transform.localPosition).sqrMagnitude < 1e-4f));
		Tap("Hero3");
		EngineHost.RunSeconds(1);
		Tap("Confirm");
		// The HUD fades in as the hero flies in; the town's buttons wait for the landing.
		EngineHost.RunSeconds(3);
		Assert.Contains("1,000", Program.Labels());
		// Mail stays hidden while the hero is still flying, although the coin count already shows.
		Assert.DoesNotContain("Mail", Program.Labels());
		Assert.Null(Program.Tappable("Mail"));
		EngineHost.RunSeconds(3);
		Assert.Equal("H003", PlayerProfile.HeroList[0].type);
		Assert.True(DragoonTown.instance.chars[2].gameObject.activeSelf);
		Assert.Equal(1f, DragoonTown.instance.hudSprite.alpha);
		// The HUD lists coins, then gems, then energy out of its maximum.
		Assert.Equal(new[] { "1,000", "10", "5 / 5" }, Program.Labels().GetRange(0, 3));
	}

	[Fact]
	public void AReturningPlayerSignsBackInAndFacebookAndGoogleSignInReachTheTownToo () {
		StartShooterInTown(1);
		// The 150 XP added on the server shows only after signing in again, as level 2 with a
		// quarter-full XP bar.
		LocalServer.GainXP(150);
		SignInShooterAgain();
		Assert.Equal("100001", DragoonSave.instance.playerID);
		Assert.True(DragoonTown.instance.chars[1].gameObject.activeSelf);
		Assert.Equal(2, (int)DragoonSave.instance.level);
		Assert.Equal(0.25f, DragoonTown.instance.xpBar.fillAmount, 2);

		// Each new social sign-in gets the next server player ID: 100002 for Facebook here, and
		// 100003 for Google below.
		SignInShooterAgain("Facebook");
		Assert.Equal("100002", DragoonSave.instance.playerID);
		Assert.StartsWith("FB", DragoonSave.instance.fbID);
		Assert.Contains("5 / 5", Program.Labels());

		Application.LoadLevel(0);
		EngineHost.RunSeconds(2);
		Assert.Null(Program.Tappable("Guest"));
		Tap("Google");
		EngineHost.RunSeconds(6);
		Assert.Equal("100003", DragoonSave.instance.playerID);
		Assert.Contains("5 / 5", Program.Labels());
	}

	[Fact]
	public void OfflineTheGuestLoginShowsTheOfflineAlertAndAFailedStartHidesTheLoadingOverlay () {
		DragoonSave.instance.playerName = "Rin";
		Program.Run("network", "off");
		ShooterScene.Build();
		EngineHost.RunSeconds(2);
		Tap("Guest");
		// With the network off, the guest tap shows the offline alert.
		Assert.Contains("Cannot reach the server", Program.Labels());
		// A failed Facebook sign-in keeps the name.
		Tap("Retry");
		EngineHost.RunSeconds(2);
		Tap("Facebook");
		EngineHost.RunSeconds(0.1f);
		Assert.Contains("Cannot reach the server", Program.Labels());

		// Restarted while still offline, the server time does not load; back online, the sign-in goes through but the start fails.
		Tap("Retry");
		EngineHost.RunSeconds(2);
		Program.Run("network", "on");
		Tap("Guest");
		EngineHost.RunSeconds(1);
		Assert.Contains("Cannot reach the server", Program.Labels());
		Assert.DoesNotContain("Loading...", Program.Labels());
		// After the failed start no loading overlay is left, and the player name set before the
		// build is untouched.
		Assert.Equal("Rin", DragoonSave.instance.playerName);
	}

	[Fact]
	public void ANewerServerVersionHidesTheLoginAndOffersTheDownload () {
		// A versionCode of 0 is below the server's, so the start screen hides the login; setting
		// it to 1 afterwards does not remove the prompt already shown.
		DragoonInit.versionCode = 0;
		ShooterScene.Build();
		EngineHost.RunSeconds(2);
		DragoonInit.versionCode = 1;
		Assert.Null(Program.Tappable("Guest"));
		Assert.Contains("A new version is out", Program.Labels());
		Tap("Download");
		Assert.Contains("http://www.gamestudio.example/getGame.php?game=dragoonmaiden", Application.openedURLs);
	}

	[Fact]
	public void TownEnergyRegainsOnePointEveryEightMinutesUpToTheMaxAndTheTimerCountsDown () {
		StartShooterInTown();
		// Left by a battle nine minutes ago: one point back on the server.
		LocalServer.Stats["erg1"].AsInt = 1;
		LocalServer.Stats["ergTime1"] = LocalServer.Now.AddMinutes(-9).ToString("yyyy-MM-dd HH:mm:ss");
		SignInShooterAgain();
		// With 1 point left nine minutes ago and one point back per eight minutes, the server
		// gives 2 points and is one minute into the next one, so the timer shows about seven
		// minutes, 420 s.
		Assert.Contains("2 / 5", Program.Labels());
		double before = TimeSpan.ParseExact(DragoonTown.instance.ergTimerLabel.text, @"mm\:ss", null).TotalSeconds;
		Assert.InRange(before, 410, 420);
		// The timer follows the server clock: moving the clock two minutes ahead shortens the
		// countdown by about 120 s on the next one-second tick.
		LocalServer.ClockOffset = TimeSpan.FromMinutes(2);
		EngineHost.RunSeconds(1.1f);
		Assert.InRange(before - TimeSpan.ParseExact(DragoonTown.instance.ergTimerLabel.text, @"mm\:ss", null).TotalSeconds, 119, 122);
		// Eighteen minutes after the battle, the third point came at sixteen minutes and the next
		// is due at twenty-four, which leaves about 360 s.
		LocalServer.ClockOffset = TimeSpan.FromMinutes(9);
		// The tick that shows the point back counts to the next one.
		for (int i = 0; i < 70 && !Program.Labels().Contains("3 / 5"); i++) EngineHost.Step();
		Assert.Contains("3 / 5", Program.Labels());
		Assert.InRange(TimeSpan.ParseExact(DragoonTown.instance.ergTimerLabel.text, @"mm\:ss", null).TotalSeconds, 340, 370);
		// An hour later all five points are back and the timer label empties, since there is
		// nothing left to count.
		LocalServer.ClockOffset = TimeSpan.FromHours(1);
		EngineHost.RunSeconds(1.1f);
		Assert.Contains("5 / 5", Program.Labels());
		Assert.Equal("", DragoonTown.instance.ergTimerLabel.text);
	}

	[Fact]
	public void ComingBackAfterFifteenMinutesAndRestartShowTheStartScreenAgain () {
		StartShooterInTown();
		Program.Run("focus", "off");
		Program.Run("focus", "on");
		Assert.Contains("1,000", Program.Labels());
		Program.Run("focus", "off");
		// suspendTime is private, so reflection sets it to sixteen minutes ago, past the
		// fifteen-minute limit that sends the game back to the start screen.
		typeof(DragoonTown).GetField("suspendTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(DragoonTown.instance, DateTime.Now.AddMinutes(-16));
		Program.Run("focus", "on");
		EngineHost.RunSeconds(2);
		Assert.Contains("ID 100001", Program.Labels());
		Assert.DoesNotContain("1,000", Program.Labels());

		// Restart empties the hero list and brings back a single guest button.
		DragoonInit.instance.Restart();
		EngineHost.RunSeconds(2);
		Assert.Empty(PlayerProfile.HeroList);
		Assert.Single(Program.Tappables(), go => go.name == "Guest");
	}

	[Fact]
	public void TheBackKeyAsksBeforeQuittingAndNoKeepsTheGameGoing () {
		FarmScene.Build();
		EngineHost.RunSeconds(1);
		Program.Run("back");
		Assert.Equal("Quit", AndroidDialog.current.title);
		// Answering no leaves the game running; only yes requests the quit.
		Program.Run("answer", "no");
		Assert.False(EngineHost.QuitRequested);
		Program.Run("back");
		Program.Run("answer", "yes");
		Assert.True(EngineHost.QuitRequested);
	}
}
