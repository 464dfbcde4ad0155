// Stand-in for the studio's server SDK (ZallaDexLogin.PlayerProfile): the profile the games read and the calls they make, answered by LocalServer on a later frame.
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace ZallaDexLogin {
	public static class PlayerProfile {
		internal static string gameID, language;

		public static JSONClass playerStats, ItemList, Achieve, GalleryList;
		public static PlayerInfo playerInfo;
		public static Hero[] HeroList;
		public static Deck[] DeckList;
		public static Pet[] PetList;
		public static Hero LastHero;
		public static Pet LastPet;
		// The farm's buildings, building requirements ({"array": [rows]}), workshop recipes and product prices.
		public static Build[] BuildList;
		public static JSONClass BuildReq, PriceList;
		public static JSONArray AlchemyRecipes;
		public static MailInfo[] Mail;
		public static Mission LastMission;
		public static Reward[] CheckinList;
		public static TrophyInfo[] Trophy;
		public static ExchangeRateInfo[] ExchangeRate;
		public static QnAInfo[] QnA;
		public static Texture2D ProfilePic;
		public static string AccessToken;
		/// <summary>The server's clock, read live.</summary>
		public static DateTime ServerTime { get { return LocalServer.Now; } }

		// Filled by the retreiveLeaderboard* replies; read by readLeaderboard*, readMyScore and readMyRank.
		internal static Dictionary<string, Ranking[]> Leaderboard, LeaderboardTop, LeaderboardFriends;
		internal static Dictionary<string, Ranking> MyRanking;
		/// <summary>shareToFB and shareToGoogle posts, kept and not sent: the network name, then the arguments.</summary>
		public static List<string[]> Shared = new List<string[]>();

		static PlayerProfile () {
			Clear();
		}

		/// <summary>Drops the signed-in profile (Release; LocalServer.Reset).</summary>
		internal static void Clear () {
			playerStats = new JSONClass();
			ItemList = new JSONClass();
			Achieve = new JSONClass();
			GalleryList = new JSONClass();
			playerInfo = new PlayerInfo();
			HeroList = new Hero[0];
			DeckList = new Deck[0];
			PetList = new Pet[0];
			LastHero = new Hero();
			LastPet = new Pet();
			BuildList = new Build[0];
			BuildReq = new JSONClass();
			PriceList = new JSONClass();
			AlchemyRecipes = new JSONArray();
			Mail = new MailInfo[0];
			LastMission = new Mission();
			CheckinList = new Reward[0];
			Trophy = new TrophyInfo[0];
			ExchangeRate = new ExchangeRateInfo[0];
			QnA = new QnAInfo[0];
			ProfilePic = null;
			AccessToken = null;
			Leaderboard = new Dictionary<string, Ranking[]>();
			LeaderboardTop = new Dictionary<string, Ranking[]>();
			LeaderboardFriends = new Dictionary<string, Ranking[]>();
			MyRanking = new Dictionary<string, Ranking>();
		}

		public static void setGame (string gameID) { PlayerProfile.gameID = gameID; LocalServer.RegisterVersionCheck(); }
		public static void SetLang (string lang) { language = lang; LocalServer.SetLang(lang); }
		public static void Release () { Clear(); }

		public static void LoadServerTime (ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.ServerTime()); }
		public static void batchFetch (ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => gameID == LocalServer.FarmGame ? LocalServer.FarmBatchFetch() : LocalServer.BatchFetch()); }
		public static void getLanguage (ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.LanguageText()); }

		public static void login (string nick, string lang, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.SignIn("nick", nick, lang, 0)); }
		public static void login (string nick, string lang, int hero, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.SignIn("nick", nick, lang, hero)); }
		public static void loginFB (string lang, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.SocialSignIn("fbID", lang, 0)); }
		public static void loginFB (string lang, int hero, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.SocialSignIn("fbID", lang, hero)); }
		public static void loginGoogle (string lang, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.SocialSignIn("googleID", lang, 0)); }
		public static void loginGoogle (string lang, int hero, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.SocialSignIn("googleID", lang, hero)); }
		public static void getPlayerInfo (ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.PlayerInfo()); }
		public static void changeNick (string nick, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.ChangeNick(nick)); }

		public static void getMail (ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => { LocalServer.Fetch(); return Mail.Length.ToString(); }); }
		public static void updateMail (int mid, MailAction action, ZallaDexProfileCallback cb) { if (action == MailAction.Delete) Mail = Array.FindAll(Mail, m => m.mid != mid); LocalServer.Answer(cb, () => LocalServer.UpdateMail(mid, action)); }
		public static void missionQuery (int missionID, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => missionID == 0 ? LocalServer.NextMission() : LocalServer.ReportMission(missionID)); }
		public static void checkIn (ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.CheckIn()); }
		public static void trophyQuery (TrophyAction action, string trophyName, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.TrophyQuery(action, trophyName)); }
		public static void getQnA (ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.GetQnA()); }
		public static void sendQnA (string message, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.SendQnA(message)); }

		public static void currencyExchange (string from, string to, int amount, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.CurrencyExchange(from, to, amount)); }
		public static void itemQuery (ItemQuery query, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => gameID == LocalServer.FarmGame ? LocalServer.SellProduct(query) : LocalServer.ItemQuery(query)); }
		public static void petQuery (PetQuery query, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => gameID == LocalServer.FarmGame ? LocalServer.PetQuery(query) : LocalServer.TownPetQuery(query)); }
		public static void drawPet (int version, string currency, int price, int count, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => gameID == LocalServer.FarmGame ? LocalServer.FarmDrawPet(currency, price, count) : LocalServer.DrawPet(currency, price, count)); }
		public static void drawHero (int version, string currency, int price, int hero, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.DrawHero(currency, price, hero)); }
		public static void editDeck (int deckID, Deck deck, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.EditDeck(deckID, deck)); }
		public static void buyHeroStats (int heroID, int stat, int price, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.BuyHeroStats(heroID, stat, price)); }
		public static void startBattle (int mode, string[] items, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.StartBattle(mode, items)); }
		public static void reportBattle (string report, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.ReportBattle(report)); }

		public static void retreiveLeaderboard (string key, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.Leaderboard(key, Leaderboard, false, false)); }
		public static void retreiveLeaderboardTop (string key, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.Leaderboard(key, LeaderboardTop, true, false)); }
		public static void retreiveLeaderboardFriends (string key, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.Leaderboard(key, LeaderboardFriends, false, true)); }
		public static Ranking[] readLeaderboard (string key) { return Read(Leaderboard, key); }
		public static Ranking[] readLeaderboardTop (string key) { return Read(LeaderboardTop, key); }
		public static Ranking[] readLeaderboardFriends (string key) { return Read(LeaderboardFriends, key); }
		public static int readMyScore (string key) { Ranking r; return MyRanking.TryGetValue(key, out r) ? r.score : 0; }
		public static int readMyRank (string key) { Ranking r; return MyRanking.TryGetValue(key, out r) ? r.rank : 0; }
		static Ranking[] Read (Dictionary<string, Ranking[]> boards, string key) { Ranking[] b; return boards.TryGetValue(key, out b) ? b : null; }

		public static void downloadSave (ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.DownloadSave()); }
		public static void uploadSave (string save, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.UploadSave(save)); }

		public static void addXP (int xp, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.AddXP(xp)); }
		public static void statsQuery (StatsQuery query, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.StatsQuery(query)); }
		public static void galleryQuery (string breed, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.GalleryQuery(breed)); }
		public static void buildQuery (BuildQuery query, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.BuildQuery(query)); }
		public static void breedQuery (BuildQuery query, ZallaDexProfileCallback cb) { LocalServer.Answer(cb, () => LocalServer.BreedQuery(query)); }

		// Social networks are not rebuilt: sharing is kept, not sent, and an invite finds no friends.
		public static void shareToFB (string link, string title, string caption, string description, string picture) {
			Shared.Add(new string[] { "fb", link, title, caption, description, picture });
		}
		public static void shareToGoogle (string title, string description, string picture) {
			Shared.Add(new string[] { "google", title, description, picture });
		}
		public static void inviteFB (string title, ZallaDexFbInviteCallback cb) {
			EngineHost.Schedule(() => cb(null, new string[0]));
		}
	}
}
