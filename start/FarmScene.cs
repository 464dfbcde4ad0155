using UnityEngine;
using static SceneKit;

/// <summary>
/// The farm's first scene, as Unity's scene loader would make it: the start screen (ShephardInit, the ShephardLogin
/// buttons, the register panel with ShephardRegister and its name input) and the farm (FarmController and its HUD,
/// BuildController with its 15 plots, SheepSpawner with its nine feed buttons, and FarmPanels: the panels the plots open,
/// the sheep's panels and the HUD buttons that open them), which stays inactive until ShephardInit.StartGame sets it
/// going. Tests build it too.
/// </summary>
public static class FarmScene {
	public static void Build () {
		EngineHost.RegisterScene(0, Build);
		GameObject farm = BuildFarm();
		GameObject start = Root("Start");
		ShephardInit init = start.AddComponent<ShephardInit>();
		init.farm = farm;
		init.loginPanel = Obj("LoginButtons", start, false);
		GameObject register = Obj("Register", start, false);
		ShephardLogin.LoginType[] types = { ShephardLogin.LoginType.Normal, ShephardLogin.LoginType.FB, ShephardLogin.LoginType.Google };
		string[] names = { "Guest", "Facebook", "Google" };
		for (int i = 0; i < 3; i++) {
			ShephardLogin login = Button(names[i], init.loginPanel, names[i] + " login").AddComponent<ShephardLogin>();
			login.type = types[i];
			login.parentPanel = init.loginPanel;
			login.registerPanel = register;
		}
		ShephardRegister ok = Button("OK", register, "OK").AddComponent<ShephardRegister>();
		ok.mySprite = ok.GetComponent<UISprite>();
		ok.parentPanel = register;
		ok.nameInput = Button("NameInput", register, null).AddComponent<UIInput>();
		ok.nameInput.label = Label("Label", ok.nameInput.gameObject, "");
		init.offlineAlert = Obj("OfflineAlert", start, false);
		Label("Label", init.offlineAlert, "Cannot reach the server");
		start.SetActive(true);
	}

	static GameObject BuildFarm () {
		GameObject root = Root("Farm");
		Camera cam = Obj("Main Camera", root).AddComponent<Camera>();
		cam.gameObject.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Obj("Background", root).AddComponent<TouchBackground>();

		FarmController fc = Obj("FarmController", root).AddComponent<FarmController>();
		GameObject hud = fc.gameObject;
		fc.UiCamera = Obj("UICamera", root).AddComponent<Camera>();
		fc.coinLabel = Label("Coins", hud, "");
		fc.gemLabel = Label("Gems", hud, "");
		fc.levelLabel = Label("Level", hud, "");
		fc.logLabel = Label("Log", hud, "");
		GameObject tags = Obj("NameTags", hud);
		fc.nameTagTemplate = Label("NameTag", tags, "").gameObject;
		fc.timerTagTemplate = Label("TimerTag", tags, "").gameObject;

		// The panels a plot opens, each with a Close button; the markers a plot shows.
		BuildController bc = Obj("BuildController", root).AddComponent<BuildController>();
		GameObject[] panels = new GameObject[7];
		string[] panelNames = { "HomePanel", "BuildPanel", "BuildingPanel", "WarehousePanel", "WorkshopPanel", "BreedRoom", "AltarPanel" };
		for (int i = 0; i < 7; i++) {
			panels[i] = Obj(panelNames[i], root, false);
			Label("Label", panels[i], panelNames[i]);
			Button("Close", panels[i], "Close").AddComponent<OpenPanelButton>();
		}
		bc.homePanel = panels[0]; bc.buildPanel = panels[1]; bc.genericBuilding = panels[2]; bc.warehouse = panels[3];
		bc.workshop = panels[4]; bc.breedRoom = panels[5]; bc.altar = panels[6];
		FarmPanels.Buildings(bc);
		// Prefabs, active as prefab assets are: a copy's NameTagLabel removes the plot's timer label with it.
		bc.hammerPrefab = Obj("Hammer", root);
		bc.coinPost = Obj("CoinPost", root);
		bc.gemPost = Obj("GemPost", root);
		bc.donePost = Obj("DonePost", root);
		bc.landNew = new Sprite { name = "landNew" };
		bc.landEmpt = new Sprite { name = "landEmpt" };
		bc.underConst = new Sprite { name = "underConst" };
		for (int i = 0; i < bc.buildSprites.Length; i++)
			bc.buildSprites[i].Set = new Sprite[] { new Sprite(), new Sprite(), new Sprite() };
		for (int i = 0; i < bc.buildings.Length; i++) {
			Building b = Obj("Plot" + (i + 1), bc.gameObject).AddComponent<Building>();
			b.transform.position = new Vector3(-14 + 2 * i, 4, 0);
			b.gameObject.AddComponent<BoxCollider>();
			b.ground = Obj("ground", b.gameObject).AddComponent<SpriteRenderer>();
			b.building = Obj("building", b.gameObject).AddComponent<SpriteRenderer>();
			bc.buildings[i] = b;
		}

		SheepSpawner spawner = Obj("SheepSpawner", root).AddComponent<SheepSpawner>();
		spawner.spawnRadius = 3;
		spawner.feedSpawnRad = 2;
		spawner.CamTrans = cam.transform;
		GameObject shop = Obj("FeedShop", root);
		for (int i = 0; i < 9; i++) {
			spawner.feeds[i] = Button("Feed" + (i + 1), shop, "Feed " + (i + 1)).AddComponent<BuyFeedButton>();
			spawner.feeds[i].feedID = "F00" + (i + 1);
		}
		spawner.cross = Obj("Cross", shop).AddComponent<UISprite>();
		spawner.cross.enabled = false;
		spawner.sheepEmo = Obj("SheepEmo", root, false);
		spawner.sunnyDoll = Obj("SunnyDoll", root, false);
		spawner.vaccine = Obj("Vaccine", root, false);
		spawner.savingplan = Obj("SavingPlan", root, false);
		spawner.famine = Obj("Famine", root, false);
		spawner.snow = Obj("Snow", root, false);
		spawner.rain = Obj("Rain", root, false);
		FarmPanels.SheepPanels(root, fc);
		return root;
	}
}
