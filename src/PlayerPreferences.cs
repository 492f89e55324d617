/*
 * Keeps the player's progress and settings in public fields on one persistent instance, reached
 * through pp. Awake loads bc.dat from Application.persistentDataPath once. Other code changes the
 * fields and calls SaveData, which copies them into a PlayerData and serializes it with
 * BinaryFormatter. curLocation, showMainMenu and the two shouldShow flags are not saved.
 */
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

//Singelton 
public class PlayerPreferences : MonoBehaviour {

	public static PlayerPreferences pp;

	public int level;
	public int xp;

	public int weaponLevel;
	public int shieldLevel;

	public int enemiesSlain;
	public int enemiesEncountered;
	public int[] actions = new int[4];

	public LocationData[] locationData = new LocationData[10];

	public Location curLocation;

	public bool prologShown;
	public bool soundMusic = true;
	public bool soundFX = true;
	public bool showMainMenu = true;

	public bool packExpansionBought;
	public bool packForestFoesBought;
	public bool packFuriousFurriesBought;

	public bool[] achievements = new bool[61];

	public int[] spellsCast = new int[4];

	public int numOfRewards;

	public bool shouldShowOriginalAnim;
	public bool shouldShowExpansionAnim;

	private void Awake()
	{
		if (pp == null) {
			DontDestroyOnLoad(this.gameObject);
			pp = this;
			// Loading happens in Awake, so the fields hold saved values before any Start in the
			// scene runs, AudioHandler's included.
			LoadData ();
		}
		else if(pp != this)
			Destroy(this.gameObject);
	}

	public void SaveData()
	{
		BinaryFormatter bf = new BinaryFormatter ();
		using FileStream file = File.Create (Application.persistentDataPath + "/bc.dat");

		PlayerData data = new PlayerData();

		data.level = level;
		data.xp = xp;
		data.weaponLevel = weaponLevel;
		data.shieldLevel = shieldLevel;
		// Arrays are passed by reference, not copied; data is serialized right after, within this
		// same call.
		data.actions = actions;
		data.enemiesSlain = enemiesSlain;
		data.enemiesEncountered = enemiesEncountered;

		data.locaitonData = locationData;
		data.prologShown = prologShown;
		data.soundMusic = soundMusic;
		data.soundFX = soundFX;

		data.packExpansionBought = packExpansionBought;
		data.packForestFoesBought = packForestFoesBought;
		data.packFuriousFurriesBought = packFuriousFurriesBought;

		data.achievements = achievements;
		data.spellsCast = spellsCast;

		data.numOfRewards = numOfRewards;

		bf.Serialize (file, data);
		file.Close ();
	}

	public void LoadData()
	{
		if (File.Exists (Application.persistentDataPath + "/bc.dat")) {
			BinaryFormatter bf = new BinaryFormatter ();
			bf.Binder = new SaveDataBinder ();
			using FileStream file = File.Open (Application.persistentDataPath + "/bc.dat", FileMode.Open);
			PlayerData data = (PlayerData)bf.Deserialize(file);
			file.Close ();

			UpdateData (data);
		} else {

			// On first run this unlocks the first location, turns both sounds on and writes the
			// file, so the next launch takes the load branch.
			locationData [0].locationUnlocked = true;
			soundMusic = true;
			soundFX = true;

			SaveData ();
		}
	}

	private void UpdateData(PlayerData data)
	{
		level = data.level;
		xp = data.xp;
		weaponLevel = data.weaponLevel;
		shieldLevel = data.shieldLevel;
		// Loaded arrays replace the defaults, so their lengths come from the file rather than from
		// the sizes declared above.
		actions = data.actions;
		enemiesSlain = data.enemiesSlain;
		enemiesEncountered = data.enemiesEncountered;
		locationData = data.locaitonData;
		prologShown = data.prologShown;
		soundMusic = data.soundMusic;
		soundFX = data.soundFX;

		packExpansionBought = data.packExpansionBought;
		packForestFoesBought = data.packForestFoesBought;
		packFuriousFurriesBought = data.packFuriousFurriesBought;

		achievements = data.achievements;
		spellsCast = data.spellsCast;

		numOfRewards = data.numOfRewards;

	}

	/// <summary>
	/// Writes the current in-memory values to disk; it changes no field first.
	/// </summary>
	public void ResetData(){
		SaveData ();
	}

	// Only lets the save file bring back the game's own types and plain system types.
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Reflection.Assembly gameAssembly = typeof(PlayerData).Assembly;
			// The assembly part of a name such as "Name, Version=…, Culture=…" is cut at the first
			// comma, trimmed and compared with the game assembly's simple name. Any other name is
			// looked up in the core library that holds int.
			System.Type type = assemblyName.Split (',') [0].Trim () == gameAssembly.GetName ().Name
				? gameAssembly.GetType (typeName)
				: typeof(int).Assembly.GetType (typeName);

			// A type from outside the game assembly that is not a primitive, a string, an array or
			// a System.Collections.Generic type throws here. So does a name that cannot be found,
			// which stops deserialization.
			if (type != null && (type.Assembly == gameAssembly || type.IsPrimitive || type == typeof(string) || type.IsArray
				|| (type.IsGenericType && type.Namespace == "System.Collections.Generic")))
				return type;

			throw new SerializationException ("Unexpected type in save data: " + typeName);
		}
	}


}
