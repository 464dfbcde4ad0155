/*
 * Loads four JSON configuration text assets from Resources once, on first access to instance, and
 * answers lookups against them. The lookups cover bullet speed and bullet formations by element
 * and rank, and hatchling stats by type.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class DragoonConfig
{
	/// <summary>
	/// The instance getter tests this flag rather than _instance, and the constructor sets it, so
	/// any constructor call counts as the single load.
	/// </summary>
	private static bool _instantiated = false;

	public JSONClass BackgroundCfg;
	public JSONClass BulletCfg;
	public JSONClass MobCfg;
	JSONClass HatchlingCfg;
	
	private static DragoonConfig _instance = null;
	public static DragoonConfig instance
	{
		get
		{
			if(!_instantiated)
				_instance= new DragoonConfig();
			return _instance;
		}
	}
	
	public DragoonConfig()
	{
		_instantiated = true;
		// Every config is parsed once here and kept for the lifetime of the process; later lookups
		// only index into these trees.
		BackgroundCfg = (JSONClass)JSONClass.Parse(((TextAsset)Resources.Load("Config/BattleBackground")).text);
		BulletCfg = (JSONClass)JSONClass.Parse(((TextAsset)Resources.Load("Config/Bullet")).text);
		MobCfg = (JSONClass)JSONClass.Parse(((TextAsset)Resources.Load("Config/MobWave")).text);
		HatchlingCfg = (JSONClass)JSONClass.Parse(((TextAsset)Resources.Load("Config/Hatchling")).text);
		_instance = this;
	}
	
	public float BulletSpeed(string element, int rank)
	{
		// Rank is 1-based: rank 1 reads index 0 of the element's array.
		return BulletCfg[element][rank-1]["speed"].AsFloat;
	}
	
	public BulletFormation[] BulletFormation(string  element, int rank)
	{
		BulletFormation[] formation = new BulletFormation[BulletCfg[element][rank-1]["bullets"].Count];
		for(int i=0; i<formation.Length; ++i)
		{
			// The bullet name is the element prefixed to the configured entry, so element "Fire"
			// with entry "A" gives "FireA".
			formation[i].bullet = element+(string)BulletCfg[element][rank-1]["bullets"][i]["bullet"];
			formation[i].x = BulletCfg[element][rank-1]["bullets"][i]["x"].AsFloat;
			formation[i].y = BulletCfg[element][rank-1]["bullets"][i]["y"].AsFloat;
			formation[i].angle = BulletCfg[element][rank-1]["bullets"][i]["angle"].AsFloat;
			// Mirroring is on only for a positive integer.
			formation[i].mirror = BulletCfg[element][rank-1]["bullets"][i]["mirror"].AsInt > 0;
		}

		return formation;
	}
	
	public HatchlingStats Hatchling(string type)
	{
		HatchlingStats hs= new HatchlingStats();
		hs.rof = HatchlingCfg[type]["rof"].AsFloat;
		hs.power = HatchlingCfg[type]["power"].AsFloat;
		hs.attack = ParseEnum<AttackMode>(HatchlingCfg[type]["bullet"]);
		return hs;
	}
	
	public static T ParseEnum<T>(string value) 
	{
    		// Matching ignores case, and Enum.Parse throws ArgumentException when no enum name
    		// matches.
    		return (T) Enum.Parse(typeof(T), value, true);
	}
}
