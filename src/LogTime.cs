using UnityEngine;

/// <summary>
/// A running count: every interval seconds (game time) it adds increment to its time and raises
/// timeIncrement with the new value. (36, 0.01) counts hours; (1, -1) counts seconds down.
/// A "looper" object that survives level loads drives it until release().
/// </summary>
public class LogTime {
	public event GenericCallback<float> timeIncrement;
	float time;
	float increment;
	Looper looper;

	public LogTime(float interval, float increment) {
		this.increment = increment;
		GameObject g = new GameObject("Looper");
		Object.DontDestroyOnLoad(g);
		looper = g.AddComponent<Looper>();
		looper.owner = this;
		looper.interval = interval;
	}

	public void renameLooper(string name) {
		looper.name = name;
	}

	public void setTime(float t) {
		time = t;
	}

	public void release() {
		if(looper != null)
			Object.Destroy(looper.gameObject);
	}

	public static explicit operator float(LogTime t) {
		return t.time;
	}

	void Tick() {
		time += increment;
		if(timeIncrement != null)
			timeIncrement(time);
	}

	class Looper : MonoBehaviour {
		public LogTime owner;
		public float interval;
		float elapsed;

		void Update() {
			elapsed += Time.deltaTime;
			if(elapsed < interval)
				return;
			elapsed -= interval;
			owner.Tick();
		}
	}
}
