// Stand-in for the studio's billing SDK: prices from a fixed list; every purchase answers unpaid unless a test allows one.
using System.Collections.Generic;
using UnityEngine;
using ZallaDexLogin;

namespace ZalladexIAP {
	public class IapController {
		public static readonly IapController instance = new IapController();
		// Keyed by pack size: the sku itself, or part [2] of a dotted sku such as "gem.pack.60".
		static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
			{ "10", "$0.99" }, { "60", "$4.99" }, { "120", "$9.99" }, { "300", "$19.99" }, { "600", "$39.99" }, { "850", "$49.99" }
		};
		ZallaDexProfileCallback onTransaction;
		bool allowNext;

		static IapController () {
			EngineHost.OnReset += () => instance.allowNext = false;
		}

		/// <summary>Test hook: the next buy, and only that one, is paid.</summary>
		public static void AllowNextPurchase () {
			instance.allowNext = true;
		}

		public void Init (ZallaDexProfileCallback onInit, ZallaDexProfileCallback onTransaction) {
			this.onTransaction = onTransaction;
			if (onInit != null) EngineHost.Schedule(() => onInit(null, ""));
		}

		/// <summary>The store's price text, or "" for an unknown sku.</summary>
		public string getPriceString (string sku) {
			string[] parts = (sku ?? "").Split('.');
			string price;
			return prices.TryGetValue(parts.Length > 2 ? parts[2] : parts[0], out price) ? price : "";
		}

		/// <summary>Answers on a later frame: unpaid, or the sku as the paid product id when a test allowed it.</summary>
		public void buy (string sku) {
			bool paid = allowNext;
			allowNext = false;
			ZallaDexProfileCallback cb = onTransaction;
			if (cb == null) return;
			EngineHost.Schedule(() => {
				if (paid) cb(null, sku);
				else cb("purchase not completed", null);
			});
		}
	}
}
