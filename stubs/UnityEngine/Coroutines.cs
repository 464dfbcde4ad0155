// Stand-in for UnityEngine's yield instructions: WaitForSeconds, Coroutine, AsyncOperation and ResourceRequest.
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction { }

	// Waits on scaled time.
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}

	public sealed class ResourceRequest : AsyncOperation {
		public Object asset { get; internal set; }
	}
}
