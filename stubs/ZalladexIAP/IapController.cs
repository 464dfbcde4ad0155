// Stand-in for the studio's billing SDK: prices from a fixed list; every purchase answers unpaid unless a test allows one.
using System.Collections.Generic;
using UnityEngine;
using ZallaDexLogin;

namespace ZalladexIAP {
	public class IapController {
		public static readonly IapController instance = new IapController();
		// Keyed by pack size, the last part of a sku such as "com.dragoon.60".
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
			EngineHost.Schedule(() => onInit(null, ""));
		}

		/// <summary>The store's price text, or "" for an unknown sku.</summary>
		public string getPriceString (string sku) {
			return prices.TryGetValue(sku.Substring(sku.LastIndexOf('.') + 1), out string price) ? price : "";
		}

		/// <summary>Answers on a later frame: unpaid, or the sku as the paid product id when a test allowed it.</summary>
		public void buy (string sku) {
			bool paid = allowNext;
			allowNext = false;
			EngineHost.Schedule(() => onTransaction(paid ? null : "purchase not completed", paid ? sku : null));
		}
	}
}
