/*
 * Holds the saved player state in a serializable class. PlayerPreferences copies its fields into
 * it before writing and copies them back out after reading.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData {

	public int level;
	public int xp;

	public int weaponLevel;
	public int shieldLevel;

	public int[] actions = new int[4];

	public int enemiesSlain;
	public int enemiesEncountered;

	/// <summary>
	/// BinaryFormatter matches fields by name, so renaming this field breaks loading of older save
	/// files.
	/// </summary>
	public LocationData[] locaitonData = new LocationData[10];

	public bool prologShown;
	public bool soundMusic;
	public bool soundFX;

	public bool packExpansionBought;
	public bool packForestFoesBought;
	public bool packFuriousFurriesBought;

	public bool[] achievements = new bool[61];

	public int[] spellsCast = new int[4];

	public int numOfRewards;

}
