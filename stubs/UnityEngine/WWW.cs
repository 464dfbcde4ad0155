// Stand-in for UnityEngine's WWW and WWWForm: no network; a request is answered on the next frame by a handler registered for its URL.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class WWWForm {
		public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
	}

	public class WWW {
		public delegate string Handler(string url, WWWForm form);
		static readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();

		/// <summary>Answers the URLs that start with urlPrefix; the return value is the reply's text, an exception's message its error.</summary>
		public static void RegisterHandler(string urlPrefix, Handler handler) { handlers[urlPrefix] = handler; }

		public readonly string url;
		public string text { get; private set; } = "";
		public string error { get; private set; }
		public bool isDone { get; private set; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			EngineHost.Schedule(() => {
				string prefix = null;
				foreach (string p in handlers.Keys) if (url.StartsWith(p) && (prefix == null || p.Length > prefix.Length)) prefix = p;
				if (prefix == null) error = "Cannot resolve destination host";
				else try { text = handlers[prefix](url, form) ?? ""; } catch (Exception e) { error = e.Message; }
				isDone = true;
			});
		}
	}
}
