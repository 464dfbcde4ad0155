using UnityEngine;
using static SceneKit;

/// <summary>
/// The shooter's scene 0, as Unity's scene loader would make it: the start screen (DragoonInit, the login buttons,
/// DragoonRegister with its hero carousel), the town (DragoonTown, its HUD, three Dragoon ships, two Hatchlings and
/// its panels, ShooterPanels.cs) and the battle beside it (ShooterBattle.cs). Tests build it too.
/// </summary>
public static partial class ShooterScene {
	/// <summary>Registers the builder as scene 0 (Application.LoadLevel(0) builds it again) and builds it.</summary>
	public static void Build () {
		EngineHost.RegisterScene(0, Build);
		DragoonTown town = BuildTown();
		BuildRoom(town);
		GalleryTab gallery = BuildPanels(town);
		GameObject battle = BuildBattle(town, gallery);
		GameObject start = BuildStart();
		town.gameObject.SetActive(true);
		battle.SetActive(true);
		start.SetActive(true);
	}

	static GameObject BuildStart () {
		GameObject root = Root("Start");
		DragoonInit init = root.AddComponent<DragoonInit>();
		init.logo = Obj("logo", root).AddComponent<SpriteRenderer>();
		init.logo.color = new Color(1, 1, 1, 0);
		init.logoMat = new Sprite[] { new Sprite { name = "logo_jp" }, new Sprite { name = "logo_zh-tw" }, new Sprite { name = "logo_en" } };
		for (int i = 0; i < 3; i++) init.idLabel[i] = Label("id" + i, root, "");
		init.idLabel[1].text = "Version " + DragoonInit.versionCode;
		TouchBackground touch = Obj("Background", root).AddComponent<TouchBackground>();

		// loginbuttons fades in after the fly-in; a newer server version hides the group inside it.
		init.loginbuttons = Obj("LoginButtons", root, false).AddComponent<UISprite>();
		GameObject group = Obj("LoginGroup", init.loginbuttons.gameObject);
		GameObject registerPanel = Obj("Register", root, false);
		DragoonLogin.LoginType[] types = { DragoonLogin.LoginType.Normal, DragoonLogin.LoginType.FB, DragoonLogin.LoginType.Google };
		string[] names = { "Guest", "Facebook", "Google" };
		for (int i = 0; i < 3; i++) {
			DragoonLogin login = Button(names[i], group, names[i] + " login").AddComponent<DragoonLogin>();
			login.type = types[i];
			login.parentPanel = init.loginbuttons.gameObject;
			login.registerPanel = registerPanel;
			if (i == 0) init.normalLogin = login.gameObject;
		}

		init.offlineAlert = Obj("OfflineAlert", root, false);
		Label("Label", init.offlineAlert, "Cannot reach the server");
		Click(Button("Retry", init.offlineAlert, "Retry"), init, "Restart");
		init.oldVerAlert = Obj("OldVersionAlert", root, false);
		Label("Label", init.oldVerAlert, "A new version is out");
		Click(Button("Download", init.oldVerAlert, "Download"), init, "DownloadNewVersion");

		// The carousel's heroes sit outside the register panel: the fly-in moves one before the panel opens.
		GameObject namePanel = Obj("NamePanel", registerPanel);
		GameObject ok = Button("OK", namePanel, "OK");
		DragoonRegister register = ok.AddComponent<DragoonRegister>();
		init.register = register;
		register.mySprite = ok.GetComponent<UISprite>();
		register.parentPanel = namePanel;
		register.nameInput = Button("NameInput", namePanel, null).AddComponent<UIInput>();
		register.nameInput.label = Label("Label", register.nameInput.gameObject, "");
		register.dark = Obj("Dark", root).AddComponent<SpriteRenderer>();
		register.dark.color = new Color(0, 0, 0, 0);
		register.charConfirm = Button("Confirm", registerPanel, "Confirm");
		register.charConfirm.SetActive(false);
		Click(register.charConfirm, register, "confirmChar");
		register.charDes = Label("HeroText", registerPanel, "");
		register.touch = touch;
		Vector3[] at = { new Vector3(-0.47f, 0.75f, 0), new Vector3(-4f, 6f, 0), new Vector3(4f, 6f, 0) };
		for (int i = 0; i < 3; i++) {
			StartPortrait p = Button("Hero" + (i + 1), root, null).AddComponent<StartPortrait>();
			p.transform.localPosition = at[i];
			p.charIdx = i;
			p.character = Obj("character", p.gameObject).AddComponent<SpriteRenderer>();
			p.rune = Obj("rune", p.gameObject).AddComponent<SpriteRenderer>();
			p.rune.color = new Color(1, 1, 1, 0);
			register.characters[i] = p;
		}
		return root;
	}

	static DragoonTown BuildTown () {
		GameObject root = Root("Town");
		DragoonTown town = root.AddComponent<DragoonTown>();
		town.town = Obj("TownMap", root).transform;
		town.townCloud = Obj("TownCloud", root, false);
		town.flashWhite = Obj("FlashWhite", root).AddComponent<SpriteRenderer>();
		town.flashWhite.enabled = false;
		town.flashSprite = Obj("FlashSprite", root).AddComponent<SpriteRenderer>();
		town.flashSprite.sharedMaterial = new Material();
		town.mailerAnim = Obj("Mailer", root).AddComponent<Animator>();
		town.tutorialFinger = Obj("TutorialFinger", root, false);

		town.hudSprite = Obj("HUD", root).AddComponent<UISprite>();
		town.hudSprite.alpha = 0;
		GameObject hud = town.hudSprite.gameObject;
		// The tag holds the town's buttons; it fades in as they wake at the hero's landing (ToggleButtons).
		town.tagSprite = Obj("Tag", hud).AddComponent<UISprite>();
		town.tagSprite.alpha = 0;
		town.hudButtonFlash = Obj("ButtonFlash", hud).AddComponent<UISprite>();
		town.hudButtonFlash.alpha = 0;
		town.coinLabel = Label("Coins", hud, "");
		town.gemLabel = Label("Gems", hud, "");
		town.ergLabel = Label("Energy", hud, "");
		town.ergTimerLabel = Label("EnergyTimer", hud, "");
		town.xpBar = Obj("XpBar", hud).AddComponent<UISprite>();
		town.xpBar.fillAmount = 0;

		town.townButtons = new OpenPanelButton[0];

		for (int i = 0; i < 3; i++) {
			Dragoon d = Obj("Dragoon" + (i + 1), root, false).AddComponent<Dragoon>();
			d.anim = d.gameObject.AddComponent<Animator>();
			town.chars[i] = d;
		}
		for (int i = 0; i < 2; i++) {
			Hatchling h = Obj("Hatchling" + (i + 1), root, false).AddComponent<Hatchling>();
			h.anim = h.gameObject.AddComponent<Animator>();
			h.spine = h.gameObject.AddComponent<SkeletonAnimator>();
			town.hatchlings[i] = h;
		}
		return town;
	}
}
