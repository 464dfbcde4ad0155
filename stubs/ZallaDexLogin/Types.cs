// Stand-in for the studio's server SDK (ZallaDexLogin): the callback types, the profile records and the queries that PlayerProfile takes.
namespace ZallaDexLogin {
	/// <summary>A server reply: error null on success, else the error text.</summary>
	public delegate void ZallaDexProfileCallback (string error, string message);
	public delegate void ZallaDexFbInviteCallback (string err, string[] friends);

	public class PlayerInfo {
		public string nick, pid, fbID, googleID;
		public int checkinRow;
		public bool canCheckin;
	}

	public class Hero {
		public string type;
		public int id;
		public int[] stats = new int[3];
		public int[] skill = new int[6];
	}

	public class Deck {
		public int id;
		public int hero;
		public int[] pets = new int[2];
	}

	public struct Pet {
		public int id;
		public string type;
		public int level, xp;
		public int gender, status;
		public System.DateTime cooldown1, cooldown2;
	}

	/// <summary>A farm building: upgrade > 0 while building until upgradeFinish; task > 0 while a workshop job runs until taskFinish.</summary>
	public class Build {
		public int id, rank, upgrade, status, task, rID;
		public string type;
		public System.DateTime upgradeFinish, taskFinish;
	}

	/// <summary>rewardType 0 is a currency (rewardEnum an InGameCurrency), another type an item; below 0, none.</summary>
	public struct Reward {
		public int rewardType, rewardEnum, amount;
		public string item;
	}

	public class MailInfo {
		public int mid;
		public string subject, sender, date, message, url;
		public bool isRead, isCollected;
		public Reward reward;
	}

	public class Mission {
		public int missionID, complete, count, coin, xp;
		public string mName;
	}

	public class Ranking {
		public bool isMe;
		public int rank;
		public string nick;
		public int score;
	}

	public class QnAInfo {
		public bool isQuery;
		public string message;
	}

	public class TrophyInfo {
		public string TrophyName;
		public Reward reward;
		public bool achieved, collected;
	}

	public class ExchangeRateInfo {
		public string from, to;
		public int pay;
	}

	public enum ItemAction { buy, use, sell }
	public enum PetAction { updateStatus, updateType }
	public enum BuildAction { complete, upgrade, cancel, destroy, task, comtask }
	public enum StatsAction { set, earn, spend }
	public enum MailAction { SetRead, Delete, CollectAttachment }
	public enum TrophyAction { collect }

	public class ItemQuery {
		public ItemAction action;
		public string item;
		public int qty;
		public ItemQuery (ItemAction action, string item, int qty) { this.action = action; this.item = item; this.qty = qty; }
	}

	public class PetQuery {
		public PetAction action;
		public int id, value;
		public string type;
		public PetQuery (PetAction action, int id, int value) { this.action = action; this.id = id; this.value = value; }
		public PetQuery (PetAction action, int id, string type) { this.action = action; this.id = id; this.type = type; }
	}

	/// <summary>arg is a building type, a recipe id or a sheep id; n a gem count or a quantity.</summary>
	public class BuildQuery {
		public BuildAction action;
		public int id, n;
		public string arg;
		public BuildQuery (BuildAction action, int id, int n) { this.action = action; this.id = id; this.n = n; }
		public BuildQuery (BuildAction action, int id, string arg, int n) { this.action = action; this.id = id; this.arg = arg; this.n = n; }
	}

	public class StatsQuery {
		public StatsAction action;
		public string key;
		public int value;
		public StatsQuery (StatsAction action, string key, int value) { this.action = action; this.key = key; this.value = value; }
	}
}
