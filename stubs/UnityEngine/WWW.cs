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

		public string text { get; private set; } = "";
		public string error { get; private set; }
		public bool isDone { get; private set; }

		public WWW(string url, WWWForm form) {
			EngineHost.Schedule(() => {
				Handler handler = null;
				foreach (KeyValuePair<string, Handler> h in handlers) if (url.StartsWith(h.Key)) handler = h.Value;
				if (handler == null) error = "Cannot resolve destination host";
				else try { text = handler(url, form) ?? ""; } catch (Exception e) { error = e.Message; }
				isDone = true;
			});
		}
	}
}
