// Stand-in for UnityEngine's Animator: no animation runs; a trigger moves to the state that the "triggers" map names.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		public float speed = 1f;
		// Trigger -> state name (e.g. "open" -> "Base.GG02"), set by a prefab description or the host.
		public Dictionary<string, string> triggers = new Dictionary<string, string>();
		public string state;

		public void SetTrigger(string name) {
			if (triggers.TryGetValue(name, out string next)) state = next;
		}
		public void SetBool(string name, bool value) { }
		public void SetLayerWeight(int layerIndex, float weight) { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { nameHash = state == null ? 0 : StringToHash(state) };
		}
		// Trigger changes take effect at once, so there is never a next state.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public static int StringToHash(string name) {
			int h = 17;
			foreach (char c in name) h = unchecked(h * 31 + c);
			return h;
		}
	}

	public struct AnimatorStateInfo {
		public int nameHash;
	}
}
