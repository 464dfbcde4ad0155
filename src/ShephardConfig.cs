/*
 * Loads the sheep and feed configs once from Resources into JSON on a persistent hidden GameObject
 * and groups breed names by star rating. Any access to the static properties triggers that
 * one-time load.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShephardConfig : MonoBehaviour
{
	private static bool _instantiated = false;
	private SimpleJSON.JSONClass _sheepCfg;
	private SimpleJSON.JSONClass _feedCfg;
	private List<string>[] _breedList = new List<string>[]{
		new List<string>(),new List<string>(),new List<string>(),new List<string>(),new List<string>()
	};

	private static ShephardConfig _instance = null;
	/// <summary>
	/// Creates and initialises the object on first access only; the flag is set before Init runs.
	/// </summary>
	public static ShephardConfig instance
	{
		get{
			if(!_instantiated)
			{
				_instantiated = true;
				GameObject go = new GameObject();
				_instance = go.AddComponent<ShephardConfig>();
				go.name = "Shepard Config";
				_instance.Init();
				DontDestroyOnLoad(go);
			}

			return _instance;
		}
	}
	public static SimpleJSON.JSONClass SheepCfg{get{return instance._sheepCfg;}}
	public static SimpleJSON.JSONClass FeedCfg{get{return instance._feedCfg;}}
	public static List<string>[] BreedList{get{return instance._breedList;}}

	private void Init()
	{
		_sheepCfg = (SimpleJSON.JSONClass) SimpleJSON.JSONNode.Parse(((TextAsset)Resources.Load("Config/sheepCfg")).text);
		_feedCfg = (SimpleJSON.JSONClass) SimpleJSON.JSONNode.Parse(((TextAsset)Resources.Load("Config/feedCfg")).text);

		for (int i = 0; i < _sheepCfg.Count; i++)
		{
			// Lists are indexed by star minus 1, so every breed's star must be between 1 and 5.
			_breedList[_sheepCfg[i]["star"].AsInt-1].Add(_sheepCfg.getKeyAt(i));
		}
	}
}
