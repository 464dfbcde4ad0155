// Stand-in for the SimpleJSON library: JSON nodes that parse and write JSON; a missing key reads as null, 0 or "", and writing through it creates it.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON {
	public abstract class JSONNode {
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		// The base answers a missing child with a lazy node; writes to a value node are dropped.
		public virtual JSONNode this[string key] { get { return new JSONLazy(this, key, 0); } set { } }
		public virtual JSONNode this[int index] { get { return new JSONLazy(this, null, index); } set { } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } }
		// Numbers and bools: written unquoted.
		internal virtual void SetValue(string raw) { }
		internal virtual void Write(StringBuilder sb) { }

		double Number { get { double v; return double.TryParse(Value, NumberStyles.Float, Inv, out v) ? v : 0; } }
		public float AsFloat { get { return (float)Number; } set { SetValue(value.ToString("R", Inv)); } }
		public int AsInt { get { return (int)Number; } set { SetValue(value.ToString(Inv)); } }
		public bool AsBool {
			// Text that is not a bool reads here as its number being non-zero, so "0" is false.
			// SimpleJSON instead returns true for any non-empty text that is not a bool.
			get { bool v; return bool.TryParse(Value, out v) ? v : Number != 0; }
			set { SetValue(value ? "true" : "false"); }
		}

		public void Add(JSONNode node) { this[Count] = node; }
		public virtual void Remove(string key) { }
		public virtual void Remove(int index) { }

		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		// An object's or array's items, comma-separated between its brackets.
		internal static void WriteItems(StringBuilder sb, char open, char close, int count, System.Action<int> item) {
			sb.Append(open);
			for (int i = 0; i < count; i++) {
				if (i > 0) sb.Append(',');
				item(i);
			}
			sb.Append(close);
		}

		internal static void Quote(StringBuilder sb, string s) {
			sb.Append('"').Append(JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping).Value).Append('"');
		}

		// A missing key, and a JSON null, equal null.
		static bool IsNull(object o) { return o is null || o is JSONLazy l && l.made is null || o is JSONData d && d.Value == null; }
		public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b) || IsNull(a) && IsNull(b); }
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return IsNull(d) ? null : d.Value; }

		public static JSONNode Parse(string json) {
			using (JsonDocument doc = JsonDocument.Parse(json)) return From(doc.RootElement);
		}

		static JSONNode From(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				JSONClass c = new JSONClass();
				foreach (JsonProperty p in e.EnumerateObject()) c[p.Name] = From(p.Value);
				return c;
			case JsonValueKind.Array:
				JSONArray a = new JSONArray();
				foreach (JsonElement x in e.EnumerateArray()) a.Add(From(x));
				return a;
			case JsonValueKind.String: return new JSONData(e.GetString());
			case JsonValueKind.Null: return new JSONData(null, true);
			default: return new JSONData(e.GetRawText(), true);
			}
		}
	}

	/// <summary>A JSON object; keys keep their insertion order.</summary>
	public class JSONClass : JSONNode {
		readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string key] {
			get { JSONNode n; return items.TryGetValue(key, out n) ? n : base[key]; }
			set { items[key] = value ?? new JSONData(null, true); }
		}
		public override JSONNode this[int index] {
			get { return index >= 0 && index < items.Count ? items.GetAt(index).Value : base[index]; }
			set { if (index >= 0 && index < items.Count) items.SetAt(index, value ?? new JSONData(null, true)); }
		}
		public override int Count { get { return items.Count; } }
		public string getKeyAt(int index) { return items.GetAt(index).Key; }
		/// <summary>
		/// JSONClass has no Remove(int) in this stub, so removing by index does nothing. SimpleJSON
		/// removes the entry at that index.
		/// </summary>
		public override void Remove(string key) { items.Remove(key); }

		internal override void Write(StringBuilder sb) {
			WriteItems(sb, '{', '}', items.Count, i => { Quote(sb, items.GetAt(i).Key); sb.Append(':'); items.GetAt(i).Value.Write(sb); });
		}
	}

	/// <summary>A JSON array; writing past its end appends.</summary>
	public class JSONArray : JSONNode {
		readonly List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int index] {
			get { return index >= 0 && index < list.Count ? list[index] : base[index]; }
			set {
				value = value ?? new JSONData(null, true);
				if (index >= 0 && index < list.Count) list[index] = value;
				else list.Add(value);
			}
		}
		public override int Count { get { return list.Count; } }
		/// <summary>
		/// An index outside the list throws in this stub. SimpleJSON returns null and leaves the
		/// list alone.
		/// </summary>
		public override void Remove(int index) { list.RemoveAt(index); }

		internal override void Write(StringBuilder sb) { WriteItems(sb, '[', ']', list.Count, i => list[i].Write(sb)); }
	}

	/// <summary>A string, number, bool or null; numbers and bools are written unquoted.</summary>
	public class JSONData : JSONNode {
		string data;
		bool raw;

		internal JSONData(string value, bool raw = false) { data = value; this.raw = raw; }
		public override string Value { get { return data; } }
		internal override void SetValue(string value) { data = value; raw = true; }

		/// <summary>
		/// Raw numbers and bools are written bare in this stub, while SimpleJSON's JSONData quotes
		/// every value it writes.
		/// </summary>
		internal override void Write(StringBuilder sb) {
			if (data == null) sb.Append("null");
			else if (raw) sb.Append(data);
			else Quote(sb, data);
		}
	}

	/// <summary>What a missing key or index reads as: equal to null, empty; a write through it creates it in its parent.</summary>
	class JSONLazy : JSONNode {
		readonly JSONNode parent;
		readonly string key;
		readonly int index;
		internal JSONNode made;

		internal JSONLazy(JSONNode parent, string key, int index) { this.parent = parent; this.key = key; this.index = index; }

		JSONNode Make(JSONNode node) {
			if (key != null) parent[key] = node;
			else parent[index] = node;
			return made = node;
		}

		public override JSONNode this[string k] {
			get { return made is null ? base[k] : made[k]; }
			set { (made ?? Make(new JSONClass()))[k] = value; }
		}
		public override JSONNode this[int i] {
			get { return made is null ? base[i] : made[i]; }
			set { (made ?? Make(new JSONArray()))[i] = value; }
		}
		public override int Count { get { return made is null ? 0 : made.Count; } }
		public override string Value { get { return made is null ? "" : made.Value; } }
		internal override void SetValue(string value) { Make(new JSONData(value, true)); }
		internal override void Write(StringBuilder sb) { if (!(made is null)) made.Write(sb); }
	}
}
