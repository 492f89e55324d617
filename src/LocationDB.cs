using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding every location and dungeon map; DBHandler looks them up by zero-based index.
/// </summary>
public class LocationDatabase : ScriptableObject
{

    public List<LocationInfo> _locations;
    public List<DungeonLocation> _dungeonLocations;

}

/// <summary>
/// possibleMonsters holds one-based creature IDs with a weight each; possibleRewards is the pool
/// for a location that is not yet beaten.
/// </summary>
[System.Serializable]
public class LocationInfo
{

    public int locationID;
    public List<int> possibleMonsters;
    public List<int> possibleMonsterProbabilities;
    public List<E_Equipment> possibleRewards;

}
