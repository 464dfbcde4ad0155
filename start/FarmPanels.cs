using System;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The farm's panels in scene 0, their parts set as the scene sets them: the panels a plot opens (home, build, building,
/// warehouse, workshop, altar) and the sheep's (observe, sold, the shop, missions and gallery that the HUD buttons Shop,
/// Missions and Gallery open). Buttons wired to a panel's method in the inspector call it through ClickEvent.
/// </summary>
public static class FarmPanels {
	static readonly Color[] Rarity = { Color.white, Color.green, Color.blue, Color.red, Color.yellow, Color.white };

	/// <summary>The scripts and parts of the panels that BuildController opens (the breed room keeps its label and Close).</summary>
	public static void Buildings (BuildController bc) {
		HomePanel(bc.homePanel);
		BuildPanel(bc.buildPanel);
		BuildingPanel(bc.genericBuilding);
		Warehouse w = WarehousePanel(bc.warehouse);
		WorkshopPanel(bc.workshop, w.itemTemplate);
		AltarPanel(bc.altar);
	}

	static void HomePanel (GameObject p) {
		ShepherdProfile home = p.AddComponent<ShepherdProfile>();
		home.playerStats = Label("PlayerStats", p);
		home.farmStats = Label("FarmStats", p);
		home.sheepSprite = Obj("Sheep", p).AddComponent<SheepSprite>();
		home.profilePic = Obj("ProfilePic", p).AddComponent<MeshRenderer>();
		home.buildingDesc = Label("Description", p);
		home.upgradePrice = Label("Price", p);
		home.upgradeDuration = Label("Time", p);
		home.upgradeButton = Click(Button("Upgrade", p), home, "Upgrade");
		home.gemSpeedButton = Click(Button("SpeedUp", p), home, "SpeedUp");
		Click(Button("Cancel", home.gemSpeedButton), home, "CxlOperation");
		Click(Button("ShareFB", p), home, "shareFB");
		Click(Button("ShareG", p), home, "shareG");
		Click(Button("Invite", p), home, "reqFB");
	}

	static void BuildPanel (GameObject p) {
		BuyBuildingTab tab = p.AddComponent<BuyBuildingTab>();
		tab.priceLabel = Label("Price", p);
		tab.timeLabel = Label("Time", p);
		tab.itemDescription = Label("Description", p);
		for (int i = 2; i <= 11; i++) Button("BD" + i.ToString("00"), p).AddComponent<BuyBuildingButt>().type = "BD" + i.ToString("00");
		Click(Button("Buy", p), tab, "confirmBuy");
	}

	static void BuildingPanel (GameObject p) {
		GenericBuildingPanel g = p.AddComponent<GenericBuildingPanel>();
		g.buildingSprite = new UISprite[10];
		for (int i = 0; i < 10; i++) g.buildingSprite[i] = Obj("Sprite" + i, p).AddComponent<UISprite>();
		g.title = Label("Title", p);
		g.message = Label("Message", p);
		g.priceLabel = Label("Price", p);
		g.timeLabel = Label("Time", p);
		g.upgradeButton = Click(Button("Upgrade", p), g, "Upgrade");
		g.destroyButton = Click(Button("Demolish", p), g, "Demolish");
		g.gemSpeedButton = Click(Button("SpeedUp", p), g, "SpeedUp");
		Click(Button("Cancel", g.gemSpeedButton), g, "CxlOperation");
		g.enterButton = Click(Button("Enter", p), g, "Enter");
		g.sheepbarnButton = Click(Button("Barn", p), g, "EnterBarn");
		g.breedButton = Button("Breed", p);
	}

	// Item templates: product art (wool, milk, fine wool, yarn, cheese, other) whose colours are the rarities E..A.
	static Warehouse WarehousePanel (GameObject p) {
		Warehouse w = p.AddComponent<Warehouse>();
		GameObject art = Obj("Templates", p, false);
		string[] names = { "wool", "milk", "fineWool", "yarn", "cheese", "other" };
		for (int i = 0; i < 6; i++) {
			w.itemTemplate[i] = Obj(names[i], art).AddComponent<UISprite>();
			w.itemTemplate[i].spriteName = names[i];
			w.itemTemplate[i].color = Rarity[i];
		}
		for (int i = 0; i < 8; i++) {
			WarehousePallet pallet = w.pallet[i] = Button("Pallet" + (i + 1), p).AddComponent<WarehousePallet>();
			pallet.mySprite = pallet.GetComponent<UISprite>();
			pallet.itemSprite = Obj("Item", pallet.gameObject).AddComponent<UISprite>();
		}
		w.prev = Click(Button("Prev", p), w, "PageUp");
		w.next = Click(Button("Next", p), w, "PageDown");
		Click(Button("Sell", p), w, "Sell");
		Click(Button("Upgrade", p), w, "Upgrade");
		return w;
	}

	static void WorkshopPanel (GameObject p, UISprite[] itemTemplate) {
		Workshop ws = p.AddComponent<Workshop>();
		Array.Copy(itemTemplate, ws.itemTemplate, 5);
		for (int i = 0; i < 5; i++) {
			WorkshopProduct product = ws.products[i] = Button("Product" + (i + 1), p).AddComponent<WorkshopProduct>();
			product.mySprite = product.GetComponent<UISprite>();
			product.mySprite.color = Rarity[i];
		}
		ws.workshopName = Label("Name", p);
		ws.price = Label("Price", p);
		ws.duration = Label("Time", p);
		ws.selectedProduct = Obj("Selected", p).AddComponent<UISprite>();
		ws.workshopStatus = Label("Status", p);
		ws.productSwithcer = Click(Button("Switch", p), ws, "SwitchProducts");
		ws.producebuttons = Obj("Produce", p);
		Click(Button("MakeOne", ws.producebuttons), ws, "MakeOne");
		Click(Button("MakeTen", ws.producebuttons), ws, "MakeTen");
		Click(Button("MakeAll", ws.producebuttons), ws, "MakeAll");
		ws.collectbuttons = Obj("Collecting", p);
		Click(Button("Collect", ws.collectbuttons), ws, "Collect");
		Click(Button("Upgrade", p), ws, "Upgrade");
	}

	static void AltarPanel (GameObject p) {
		Altar altar = p.AddComponent<Altar>();
		altar.noRam = Label("NoRam", p);
		altar.noRam.text = "No ram to offer";
		altar.ramName = Label("RamName", p);
		altar.ramBreed = Label("RamBreed", p);
		for (int i = 0; i < 5; i++) altar.ramStars[i] = Obj("Star" + (i + 1), p).AddComponent<UISprite>();
		altar.maleSwitcher = Click(Button("NextRam", p), altar, "ChangeRam");
		altar.observePanel = Obj("Observe", p, false);
		Click(Button("Sacrifice", p), altar, "Collect");
		Click(Button("Upgrade", p), altar, "Upgrade");
	}

	/// <summary>
	/// The sheep's panels under the farm's root, each inactive with a Close button: observe (a tapped sheep opens it) with
	/// Sell and the sold panel, and the shop, missions and gallery that the HUD's Shop, Missions and Gallery open.
	/// </summary>
	public static void SheepPanels (GameObject farm, FarmController fc) {
		GameObject hud = fc.gameObject;
		GameObject sold = Panel(farm, hud, "SoldPanel", null);
		sold.AddComponent<SoldPanel>().priceLabel = Label("Price", sold);
		GameObject observe = fc.observePanel = Panel(farm, hud, "ObservePanel", null);
		observe.AddComponent<ObservePanel>().info = Label("Info", observe);
		Button("Sell", observe).AddComponent<SellSheepButton>().soldPanel = sold;
		GameObject shop = Panel(farm, hud, "ShopPanel", "Shop");
		string[] offers = { "Buy400", "Buy1200", "BuyGem" };
		for (int i = 0; i < 3; i++) {
			BuySheepButton b = Button(offers[i], shop).AddComponent<BuySheepButton>();
			b.type = (BuySheepButton.BuySheepEnum)i;
			b.observePanel = observe;
			b.mySprite = b.GetComponent<UISprite>();
			b.myLabel = Label("Label", b.gameObject);
			b.couponCount = Label("Count", b.gameObject);
		}
		Obj("Showcase", shop).AddComponent<RandomSheepSprite>();
		GameObject missions = Panel(farm, hud, "MissionPanel", "Missions");
		MissionTab tab = missions.AddComponent<MissionTab>();
		tab.missionText = Label("MissionText", missions);
		for (int i = 0; i < 7; i++) {
			tab.replayButtons[i] = Button(i < 6 ? "Replay" + (i + 1) : "QuestLog", missions);
			tab.replayButtons[i].AddComponent<ReplayButton>().type = (ReplayEnum)i;
		}
		Gallery(Panel(farm, hud, "GalleryPanel", "Gallery"));
	}

	// 16 slots in a clipped scroll view, and the star tabs (a radio control) that switch its star level.
	static void Gallery (GameObject p) {
		GalleryPanel gallery = p.AddComponent<GalleryPanel>();
		gallery.myPanel = Obj("Slots", p).AddComponent<UIPanel>();
		gallery.myPanel.baseClipRegion = new Vector4(0, 0, 480, 480);
		for (int i = 0; i < 16; i++) {
			GameObject slot = Button("Slot" + (i + 1), gallery.myPanel.gameObject);
			slot.transform.localPosition = new Vector3(-180 + 120 * (i % 4), 180 - 120 * (i / 4), 0);
			slot.AddComponent<SheepSprite>();
			gallery.sheeps[i] = slot.AddComponent<GallerySheep>();
		}
		for (int i = 0; i < 5; i++) {
			RadioButton star = Button("Star" + (i + 1), p).AddComponent<RadioButton>();
			star.panel = gallery;
			star.index = i;
		}
	}

	// An inactive panel under the farm's root with a Close button; opener names the HUD button that opens it.
	static GameObject Panel (GameObject farm, GameObject hud, string name, string opener) {
		GameObject panel = Obj(name, farm, false);
		Button("Close", panel, "Close").AddComponent<OpenPanelButton>();
		if (opener != null) Button(opener, hud).AddComponent<OpenPanelButton>().panel = panel;
		return panel;
	}
}
