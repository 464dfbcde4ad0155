using System;
using SimpleJSON;
using UnityEngine;
using Xunit;
using ZallaDexLogin;
using static SceneKit;

/// <summary>
/// The farm with the panels its plots open (home, build, building, warehouse, workshop, altar), their parts set as the scene
/// sets them; buttons call their panel's handler as NGUI's onClick does (ClickEvent).
/// </summary>
public abstract class FarmBuildScene : TestHost {
	static readonly Color[] Rarity = { Color.white, Color.green, Color.blue, Color.red, Color.yellow, Color.white };

	/// <summary>Signs Bob in, lets change alter his account on the server, then starts the farm again on it and builds the panels.</summary>
	protected static void StartFarm (Action<JSONNode> change) {
		RestartFarm();
		SignInFarm("Guest", "Bob");
		change(LocalServer.Account);
		RestartFarm();
		SignInFarm();
		BuildPanels();
	}

	/// <summary>Puts a finished building of type and rank on plot n (1-based).</summary>
	protected static void Plot (JSONNode account, int n, string type, int rank) {
		account["buildings"][n - 1] = JSONNode.Parse("{\"id\":" + n + ",\"type\":\"" + type + "\",\"rank\":" + rank + ",\"status\":1}");
	}

	protected static string Coins { get { return GameObject.Find("Coins").GetComponent<UILabel>().text; } }
	protected static JSONNode Building (int n) { return LocalServer.Account["buildings"][n - 1]; }

	/// <summary>Runs frames until a label shows text (queued messages wait their turn).</summary>
	protected static void Sees (string text) {
		for (int i = 0; i < 900 && !Program.Labels().Contains(text); i++) EngineHost.Step();
		Assert.Contains(text, Program.Labels());
	}

	static void BuildPanels () {
		BuildController bc = BuildController.instance;
		GameObject p = bc.homePanel;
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

		p = bc.buildPanel;
		BuyBuildingTab tab = p.AddComponent<BuyBuildingTab>();
		tab.priceLabel = Label("Price", p);
		tab.timeLabel = Label("Time", p);
		tab.itemDescription = Label("Description", p);
		for (int i = 2; i <= 11; i++) Button("BD" + i.ToString("00"), p).AddComponent<BuyBuildingButt>().type = "BD" + i.ToString("00");
		Click(Button("Buy", p), tab, "confirmBuy");

		p = bc.genericBuilding;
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

		// Item templates: product art (wool, milk, fine wool, yarn, cheese, other) whose colours are the rarities E..A.
		p = bc.warehouse;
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

		p = bc.workshop;
		Workshop ws = p.AddComponent<Workshop>();
		Array.Copy(w.itemTemplate, ws.itemTemplate, 5);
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

		p = bc.altar;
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
}
