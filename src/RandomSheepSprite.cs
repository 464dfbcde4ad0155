/*
 * Shows a random sheep while enabled. It loads the SheepSprite prefab named by a random sheep
 * config key, parents it here at 0.18 of its scale, and destroys it on disable.
 */
using UnityEngine;

public class RandomSheepSprite : MBehaviour {
	private GameObject mySheep;
	void OnEnable(){
		// Integer Random.Range excludes its maximum, so the index runs from 0 to Count - 1.
		mySheep = (GameObject)Instantiate(Resources.Load("SheepSprite/" + ShephardConfig.SheepCfg.getKeyAt(Random.Range(0, ShephardConfig.SheepCfg.Count))));
		Transform sT = mySheep.transform;
        sT.parent = transform;
        sT.localPosition = Vector3.zero;
        sT.localScale = sT.localScale * 0.18f;
	}
    void OnDisable()
    {
        if (mySheep != null)
        {
            Destroy(mySheep);
        }
    }
}
