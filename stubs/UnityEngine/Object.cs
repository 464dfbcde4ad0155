// Stand-in for UnityEngine's Object: Unity's null test, Instantiate (a copy with its inner references remapped), deferred Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		// As in Unity, a destroyed object equals null.
		static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || o is null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Takes effect at the end of the frame; the scripts only destroy whole objects.
		public static void Destroy(GameObject obj) {
			if (obj != null) EngineHost.destroys.Add(obj);
		}

		public static void DontDestroyOnLoad(GameObject target) { target.keep = true; }

		/// <summary>The components of a type on active scene objects (the host uses it to look around).</summary>
		public static T[] FindObjectsOfType<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject go in EngineHost.objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components) if (c is T t) found.Add(t);
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		// Copies the whole GameObject inactive, remaps references into the copy, then activates it (Awake, OnEnable) as Unity does.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? throw new NotSupportedException("Instantiate of " + original.GetType().Name);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), typeof(Component), map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			if (source.activeSelf) copy.SetActive(true);
			return copy;
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map) {
			GameObject to = new GameObject(from.name);
			to.active = parent != null && from.active;
			if (parent != null) to.transform.SetParentRaw(parent);
			to.tag = from.tag;
			map[from] = to;
			map[from.transform] = to.transform;
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
			to.transform.localScale = from.transform.localScale;
			foreach (Component c in from.components)
				if (!(c is Transform)) map[c] = to.AddComponent(c.GetType());
			foreach (Transform child in from.transform.children) CopyTree(child.gameObject, to.transform, map);
			return to;
		}

		// Unity copies serialized fields: public or [SerializeField], and never delegates.
		internal static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map) {
			for (; type != null && type != stop; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, CloneValue(f.GetValue(from), map));
		}

		static object CloneValue(object value, Dictionary<Object, Object> map) {
			if (value == null || value is string) return value;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type type = value.GetType();
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "System.Collections.Generic") return value;
			object clone = type.IsValueType ? value : Activator.CreateInstance(type, true);
			CopyFields(value, clone, type, null, map);
			return clone;
		}
	}
}
