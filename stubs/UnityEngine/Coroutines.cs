// Stand-in for UnityEngine's yield instructions: WaitForSeconds, Coroutine, AsyncOperation and ResourceRequest.
using System.Collections;

namespace UnityEngine {
	// Waits on scaled time.
	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	public class AsyncOperation {
		public bool isDone { get; internal set; }
	}

	public sealed class ResourceRequest : AsyncOperation {
		public Object asset { get; internal set; }
	}
}
