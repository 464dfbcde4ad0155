// Stand-in for UnityEngine's GameObject: components, active state in the hierarchy, messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep;
		// A prefab asset loaded by Resources: outside the scene, its scripts never run.
		internal readonly bool isAsset;
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			isAsset = EngineHost.buildingAsset;
			if (!isAsset) EngineHost.objects.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !isAsset && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) EngineHost.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && !isAsset) {
				EngineHost.behaviours.Add(mb);
				if (activeInHierarchy) EngineHost.Activate(mb);
			}
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() {
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found) {
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (c is T x) found.Add(x);
			foreach (Transform child in t.children) Collect(child, includeInactive, found);
		}

		// Reaches every script of an active object, disabled ones too; a method without parameters also takes a message with an argument.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		// The one caller asks for no receiver check.
		public void BroadcastMessage(string methodName, SendMessageOptions options) {
			Deliver(methodName, null);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, options);
		}

		bool Deliver(string methodName, object value) {
			bool found = false;
			if (destroyed || !activeInHierarchy) return false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) found |= mb.Call(methodName, value, true);
			return found;
		}

		/// <summary>The first active scene object with this name.</summary>
		public static GameObject Find(string name) {
			// The name must match whole, so a path such as "Parent/Child", which Unity's Find
			// follows down the hierarchy, finds nothing here unless one object bears that exact
			// name.
			foreach (GameObject go in EngineHost.objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}
}
