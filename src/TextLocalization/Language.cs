using System.Collections.Generic;
using UnityEngine;

namespace TextLocalization {
	/// <summary>
	/// A dialog line with its placeholders filled, and what to call when the player answers it.
	/// </summary>
	public class Dialog {
		public string content;
		public GenericCallback<bool> callback;
	}

	/// <summary>
	/// The text table. A text file holds one key=value per line; "\n" in a value is a line break,
	/// lines starting with # are comments. A missing key shows the key itself.
	/// </summary>
	public static class Language {
		static Dictionary<string, string> table = new Dictionary<string, string>();

		public static string text(string key) {
			string value;
			return table.TryGetValue(key, out value) ? value : key;
		}

		/// <summary>The texts of the keys, joined as they are.</summary>
		public static string text(string[] keys) {
			string s = string.Empty;
			foreach(string key in keys)
				s += text(key);
			return s;
		}

		/// <summary>
		/// The string arguments fill {0}, {1}, ... in order; a GenericCallback&lt;bool&gt; argument is
		/// the callback. Nulls are skipped.
		/// </summary>
		public static Dialog dialog(string key, params object[] args) {
			Dialog d = new Dialog();
			d.content = text(key);
			if(args == null)
				return d;
			int n = 0;
			foreach(object arg in args) {
				if(arg is string) {
					d.content = d.content.Replace("{" + n + "}", (string)arg);
					n++;
				}
				else if(arg is GenericCallback<bool>)
					d.callback = (GenericCallback<bool>)arg;
			}
			return d;
		}

		/// <summary>"hh:mm:ss"</summary>
		public static string timer(int seconds) {
			return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
		}

		/// <summary>"mm:ss"</summary>
		public static string shortTimer(int seconds) {
			return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
		}

		/// <summary>The two largest units from the first that is not zero: "3d 4h", "2h 30m", "5m 10s", "45s".</summary>
		public static string duration(int seconds) {
			int d = seconds / 86400, h = seconds / 3600 % 24, m = seconds / 60 % 60, s = seconds % 60;
			if(d > 0)
				return d + "d " + h + "h";
			if(h > 0)
				return h + "h " + m + "m";
			if(m > 0)
				return m + "m " + s + "s";
			return s + "s";
		}

		public static void loadFromResources(string path) {
			setLanguage(((TextAsset)Resources.Load(path)).text);
		}

		/// <summary>Replaces the table with the file's texts.</summary>
		public static void setLanguage(string fileText) {
			table = new Dictionary<string, string>();
			appendLanguage(fileText);
		}

		/// <summary>Adds the file's texts, replacing keys that are already there.</summary>
		public static void appendLanguage(string fileText) {
			foreach(string raw in fileText.Split('\n')) {
				string line = raw.TrimEnd('\r');
				int eq = line.IndexOf('=');
				if(eq < 0 || line.StartsWith("#"))
					continue;
				table[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
		}
	}
}
