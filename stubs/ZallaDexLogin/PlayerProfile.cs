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

		public static void setGame (string gameID) { PlayerProfile.gameID = gameID; }
		public static void SetLang (string lang) { language = lang; }
		public static void Release () { Clear(); }

		public static void LoadServerTime (ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void batchFetch (ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void getLanguage (ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }

		public static void login (string nick, string lang, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void login (string nick, string lang, int hero, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void loginFB (string lang, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void loginFB (string lang, int hero, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void loginGoogle (string lang, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void loginGoogle (string lang, int hero, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void getPlayerInfo (ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void changeNick (string nick, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }

		public static void getMail (ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void updateMail (int mid, MailAction action, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void missionQuery (int missionID, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void checkIn (ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void trophyQuery (TrophyAction action, string trophyName, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void getQnA (ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void sendQnA (string message, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }

		public static void currencyExchange (string from, string to, int amount, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void itemQuery (ItemQuery query, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void petQuery (PetQuery query, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void drawPet (int version, string currency, int price, int count, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void drawHero (int version, string currency, int price, int hero, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void editDeck (int deckID, Deck deck, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void buyHeroStats (int heroID, int stat, int price, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void startBattle (int mode, string[] items, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void reportBattle (string report, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }

		public static void retreiveLeaderboard (string key, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void retreiveLeaderboardTop (string key, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static void retreiveLeaderboardFriends (string key, ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }
		public static Ranking[] readLeaderboard (string key) { return Read(Leaderboard, key); }
		public static Ranking[] readLeaderboardTop (string key) { return Read(LeaderboardTop, key); }
		public static Ranking[] readLeaderboardFriends (string key) { return Read(LeaderboardFriends, key); }
		public static int readMyScore (string key) { Ranking r; return MyRanking.TryGetValue(key, out r) ? r.score : 0; }
		public static int readMyRank (string key) { Ranking r; return MyRanking.TryGetValue(key, out r) ? r.rank : 0; }
		static Ranking[] Read (Dictionary<string, Ranking[]> boards, string key) { Ranking[] b; return boards.TryGetValue(key, out b) ? b : null; }

		public static void downloadSave (ZallaDexProfileCallback cb) { LocalServer.NotAvailable(cb); }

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
