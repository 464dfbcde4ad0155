// Stand-in for Unity's player loop: the host steps frames of 1/60 s and the scripts' messages run in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		public const float FrameTime = 1f / 60f;
		const double Eps = 1e-6;

		public static event Action OnReset;
		public static bool QuitRequested;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<GameObject> destroys = new List<GameObject>();
		static readonly List<Action> scheduled = new List<Action>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static int pendingLevel = -1;
		internal static bool buildingAsset;

		internal class Invocation { public MonoBehaviour target; public string method; public double at; }

		/// <summary>Destroys every scene object at once (no messages) and clears coroutines, invokes, scheduled actions, time and input.</summary>
		public static void Reset() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			scheduled.Clear();
			pendingLevel = -1;
			Time.now = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Clear();
			Debug.exceptions.Clear();
			Application.ResetSettings();
			Resources.cache.Clear();
			QuitRequested = false;
			OnReset?.Invoke();
		}

		/// <summary>One frame: scheduled actions, Start, FixedUpdate, Invokes, Update, coroutines, LateUpdate, then deferred Destroy and level loads.</summary>
		public static void Step() {
			Time.frameCount++;
			Time.now += Time.deltaTime;
			Action[] due = scheduled.ToArray();
			scheduled.Clear();
			foreach (Action action in due) Run(action);
			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour mb = behaviours[i];
				if (!mb.started && Live(mb)) { mb.started = true; mb.Call("Start"); }
			}
			// FixedUpdate runs exactly once per frame in this stub. Unity runs it on the fixed
			// timestep, 0.02 s by default, so at 60 frames a second some frames get none.
			Each("FixedUpdate");
			foreach (Invocation inv in invokes.ToArray()) {
				if (inv.at > Time.now + Eps) continue;
				invokes.Remove(inv);
				if (!inv.target.destroyed && !inv.target.Call(inv.method)) Debug.LogError("Trying to Invoke method: " + inv.method + " couldn't be called.");
			}
			Each("Update");
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && Ready(c)) Advance(c);
			coroutines.RemoveAll(c => c.done);
			Each("LateUpdate");
			while (destroys.Count > 0) {
				GameObject go = destroys[0];
				destroys.RemoveAt(0);
				DestroyNow(go);
			}
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent is null && !go.keep) DestroyNow(go);
				BuildScene(level);
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
			Input.EndFrame();
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds * 60f - 1e-4)); }

		/// <summary>Sends the message with its argument to every active script, as Unity sends OnApplicationFocus.</summary>
		public static void SendToAll(string message, object arg) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb)) mb.Call(message, arg, true);
		}

		/// <summary>Runs the action at the start of the next frame.</summary>
		public static void Schedule(Action action) { scheduled.Add(action); }

		public static void RegisterScene(int index, Action builder) { scenes[index] = builder; }

		internal static void BuildScene(int index) {
			if (scenes.TryGetValue(index, out Action builder)) builder();
			else Debug.LogError("Level " + index + " has no builder registered.");
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void Each(string message) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Live(mb)) mb.Call(message);
		}

		static void Run(Action action) {
			try { action(); } catch (Exception e) { Debug.LogException(e); }
		}

		// Awake the first time the object is active, then OnEnable, as Unity does per script.
		internal static void Activate(MonoBehaviour mb) {
			if (!mb.awoken) { mb.awoken = true; mb.Call("Awake"); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.Call("OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool active) {
			foreach (Component c in go.components.ToArray()) {
				if (go.activeInHierarchy != active) return;
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (active) Activate(mb);
				else {
					if (mb.awoken && mb.enabled) mb.Call("OnDisable");
					StopCoroutines(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
		}

		static void DestroyNow(GameObject go) {
			if (go.destroyed || go.isAsset) return;
			DestroyTree(go);
			go.transform.SetParentRaw(null);
		}

		static void DestroyTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c) {
			if (c is MonoBehaviour mb && !mb.destroyed) {
				if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) mb.Call("OnDisable");
				StopCoroutines(mb);
				invokes.RemoveAll(inv => ReferenceEquals(inv.target, mb));
				if (mb.awoken) mb.Call("OnDestroy");
			}
			c.destroyed = true;
		}

		// Message methods by name, private ones too, the most derived class first.
		internal struct Message { public MethodInfo method; public bool takesArg; }
		static readonly Dictionary<(Type, string, bool), Message> methods = new Dictionary<(Type, string, bool), Message>();

		internal static Message FindMethod(Type type, string name, bool hasArg) {
			if (methods.TryGetValue((type, name, hasArg), out Message found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && none == null && one == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == 0) none = m;
					else if (n == 1) one = m;
				}
			found = hasArg && one != null ? new Message { method = one, takesArg = true } : new Message { method = none };
			methods[(type, name, hasArg)] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void StopCoroutines(MonoBehaviour mb) {
			foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
		}

		static bool Ready(Coroutine c) {
			if (Time.frameCount <= c.frame) return false;
			switch (c.wait) {
				case WaitForSeconds _: return Time.now + Eps >= c.until;
				case Coroutine nested: return nested.done;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				// Any other yielded value simply resumes on the next frame here. Unity resumes
				// WaitForEndOfFrame later in the same frame and WaitForFixedUpdate after physics.
				default: return true;
			}
		}

		static void Advance(Coroutine c) {
			bool more;
			try { more = c.routine.MoveNext(); } catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) c.done = true;
			if (c.done) return;
			c.wait = c.routine.Current;
			c.frame = Time.frameCount;
			if (c.wait is WaitForSeconds w) c.until = Time.now + w.seconds;
			else if (c.wait is IEnumerator nested) c.wait = StartCoroutine(c.owner, nested);
		}
	}
}
