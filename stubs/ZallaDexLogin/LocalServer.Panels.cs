// Stand-in for the studio's game server, the shooter's town panels: currency exchange, the item shop and item use, mail, the support thread and renaming.
using System;
using SimpleJSON;

namespace ZallaDexLogin {
	public static partial class LocalServer {
		// The stats that a currency reward's rewardEnum (InGameCurrency) pays into.
		static readonly string[] Currencies = { "coin", "credit", "gem", "tickC", "tickR", "tickG" };

		/// <summary>The item prices, for PlayerProfile.ExchangeRate: `pay` of the currency `from` buys one `to`.</summary>
		static ExchangeRateInfo[] Rates () {
			JSONNode d = Data["exchangeRate"];
			ExchangeRateInfo[] rates = new ExchangeRateInfo[d.Count];
			for (int i = 0; i < rates.Length; i++) rates[i] = new ExchangeRateInfo { from = d[i]["from"], to = d[i]["to"], pay = d[i]["pay"].AsInt };
			return rates;
		}

		static void Pay (string currency, int amount) {
			if (Stats[currency].AsInt < amount) throw new ServerError("not enough " + currency);
			Stats[currency].AsInt -= amount;
		}

		/// <summary>Pays amount of from for amount times Data["currencyRates"][from][to] of to; answers what was gained.</summary>
		public static string CurrencyExchange (string from, string to, int amount) {
			int gained = amount * Data["currencyRates"][from][to].AsInt;
			if (gained <= 0) throw new ServerError("no such exchange");
			Pay(from, amount);
			Stats[to].AsInt += gained;
			Fetch();
			return gained.ToString();
		}

		/// <summary>buy pays the item's price for qty; use takes qty, and the energy refill (CONSUM008C) fills erg1. Answers the count left.</summary>
		public static string ItemQuery (ItemQuery q) {
			JSONNode items = Player["items"];
			if (q.qty < 1) throw new ServerError("bad quantity");
			if (q.action == ItemAction.buy) {
				ExchangeRateInfo rate = Array.Find(Rates(), r => r.to == q.item);
				if (rate == null) throw new ServerError("not for sale");
				Pay(rate.from, rate.pay * q.qty);
				items[q.item].AsInt += q.qty;
			} else if (q.action == ItemAction.use) {
				if (items[q.item].AsInt < q.qty) throw new ServerError("no " + q.item);
				items[q.item].AsInt -= q.qty;
				if (q.item == "CONSUM008C") Stats["erg1"].AsInt = Stats["erg1max"].AsInt;
			} else throw new ServerError("not available");
			Fetch();
			return items[q.item].AsInt.ToString();
		}

		/// <summary>SetRead, Delete, or CollectAttachment: the reward's currency or item goes to the account, once.</summary>
		public static string UpdateMail (int mid, MailAction action) {
			JSONNode mail = Player["mail"];
			int i = 0;
			while (i < mail.Count && mail[i]["mid"].AsInt != mid) i++;
			if (i == mail.Count) throw new ServerError("no such mail");
			JSONNode m = mail[i];
			if (action == MailAction.SetRead) m["isRead"].AsBool = true;
			else if (action == MailAction.Delete) mail.Remove(i);
			else {
				if (m["reward"]["rewardType"].AsInt < 0 || m["isCollected"].AsBool) throw new ServerError("nothing to collect");
				Grant(m["reward"]);
				m["isCollected"].AsBool = true;
			}
			Fetch();
			return "";
		}

		/// <summary>The support thread, kept oldest first; PlayerProfile.QnA lists it newest first.</summary>
		public static string GetQnA () {
			JSONNode thread = Player["qna"];
			PlayerProfile.QnA = new QnAInfo[thread.Count];
			for (int i = 0; i < thread.Count; i++) {
				JSONNode q = thread[thread.Count - 1 - i];
				PlayerProfile.QnA[i] = new QnAInfo { isQuery = q["isQuery"].AsBool, message = q["message"] };
			}
			return thread.Count.ToString();
		}

		public static string SendQnA (string message) {
			if (string.IsNullOrEmpty(message)) throw new ServerError("empty message");
			JSONClass q = new JSONClass();
			q["isQuery"].AsBool = true;
			q["message"] = message;
			Player["qna"].Add(q);
			return "";
		}

		/// <summary>The nick without surrounding blanks; refused when empty or another account's (a guest signs in by nick).</summary>
		public static string ChangeNick (string nick) {
			nick = (nick ?? "").Trim();
			if (nick == "") throw new ServerError("empty nick");
			for (int i = 0; i < Accounts.Count; i++)
				if ((string)Accounts[i]["nick"] == nick && (string)Accounts[i]["pid"] != (string)Player["pid"]) throw new ServerError("nick taken");
			Player["nick"] = nick;
			PlayerProfile.playerInfo.nick = nick;
			return nick;
		}
	}
}
