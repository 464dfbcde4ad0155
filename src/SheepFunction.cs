using UnityEngine;

public static class SheepFunction {
	static string[] eweNames = { "Daisy", "Molly", "Bella", "Lulu", "Poppy", "Clover" };
	static string[] ramNames = { "Bruno", "Rocky", "Max", "Hamish", "Teddy", "Woolly" };

	/// <summary>A name for a new sheep: gender 1 is a ram, any other a ewe.</summary>
	public static string RandomName(int gender) {
		string[] names = gender == 1 ? ramNames : eweNames;
		return names[Random.Range(0, names.Length)];
	}
}
