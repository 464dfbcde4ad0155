/*
 * Exposes, through a static instance, the pet sprites that egg openings use and a switch that
 * shows or hides every egg.
 */
using UnityEngine;

public class EggTab : MonoBehaviour {
	public static EggTab instance;
	
	public Sprite[] petSprites = new Sprite[30];
	
	public GameObject[] eggs = new GameObject[2];
	
	void Awake () {
		instance = this;
	}
	
	public void ToggleEgg (bool show) {
		for (int i = 0; i < eggs.Length; i++) {
			eggs [i].SetActive (show);
		}
	}

}
