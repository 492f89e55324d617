using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding every weapon and shield; DBHandler picks the one whose level range holds a level.
/// </summary>
public class ItemDatabase : ScriptableObject
{

    public List<Item> _weapons;
    public List<Item> _shields;

}

/// <summary>
/// One tier of gear, used from minLevel to maxLevel inclusive.
/// </summary>
[System.Serializable]
public class Item
{

    public string itemImage;
    public E_ItemClass itemClass;
    public int minLevel;
    public int maxLevel;

}
