using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of prefabs under one object that survives level loads. GetObj hands out
/// an inactive copy (making one more if all are in use); the caller's Setup activates it, and the
/// copy is free again once it deactivates itself.
/// </summary>
public class ObjectPool : MonoBehaviour {
	static ObjectPool _instance;
	Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

	public static ObjectPool instance {
		get {
			if(_instance == null) {
				GameObject g = new GameObject("ObjectPool");
				DontDestroyOnLoad(g);
				_instance = g.AddComponent<ObjectPool>();
			}
			return _instance;
		}
	}

	void Awake() {
		_instance = this;
	}

	public void RegisterObj<T>(string name, string folder, int count) where T : Component {
		if(!pools.ContainsKey(name)) {
			prefabs[name] = (GameObject)Resources.Load(folder + name);
			pools[name] = new List<GameObject>();
		}
		for(int i = 0; i < count; i++)
			Add(name);
	}

	public T GetObj<T>(string name) where T : Component {
		foreach(GameObject g in pools[name]) {
			if(!g.activeSelf)
				return g.GetComponent<T>();
		}
		return Add(name).GetComponent<T>();
	}

	GameObject Add(string name) {
		GameObject g = (GameObject)Instantiate(prefabs[name]);
		g.SetActive(false);
		g.transform.parent = transform;
		pools[name].Add(g);
		return g;
	}
}
