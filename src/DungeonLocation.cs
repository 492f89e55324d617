/*
 * Serializable record pairing a location ID with its name and description.
 */
using UnityEngine;

[System.Serializable]
public class DungeonLocation
{
    public int locationID;
    public string locationName;
    public string locationDescription;

}
