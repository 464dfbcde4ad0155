// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: the script side of a GameObject.
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		// Unity 4's shortcuts.
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;

		// Toggling a script on an active object runs its OnEnable or OnDisable.
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && gameObject.activeInHierarchy) mb.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		/// <summary>Runs the routine to its first yield now; it stops when the object is deactivated or destroyed.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineHost.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time) {
			EngineHost.invokes.Add(new EngineHost.Invocation { target = this, method = methodName, at = Time.now + time });
		}

		// Calls a message method by name, private ones too; false when this script has none.
		internal bool Call(string method, object arg = null, bool hasArg = false) {
			EngineHost.Message m = EngineHost.FindMethod(GetType(), method, hasArg);
			if (m.method == null) return false;
			try {
				m.method.Invoke(this, m.takesArg ? new object[] { arg } : null);
			} catch (System.Exception e) {
				Debug.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}
	}
}
