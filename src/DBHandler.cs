/*
 * Acts as one shared lookup point. The first instance to wake becomes the static Instance. Item,
 * enemy and location records come from three assigned databases. Sprites load from Resources by
 * joining a folder picked per resource type with a file name built from an index, a given string
 * or an item class. GameData and RewardGenerator reach it through Instance, so it must have woken
 * before they call it.
 */
using UnityEngine;
using System;
using System.Linq;

public class DBHandler : MonoBehaviour
{

    public static DBHandler Instance;

    public ItemDatabase itemDB;
    public EnemyCreatureDatabase enemyDB;
    public LocationDatabase locationDB;

    private void Awake()
    {
        // Any later copy destroys its whole GameObject, so the first one to wake keeps serving
        // lookups.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public Item GetItem(E_Equipment itemType, int level)
    {
        if (itemType == E_Equipment.Sword)
        {
            // Returns the first weapon whose inclusive minLevel..maxLevel range holds the level,
            // or null if none does. With ranges 1-10 and 11-20, level 10 matches the first. Every
            // type other than Sword falls through to the shields list.
            return itemDB._weapons.Where(x => x.minLevel <= level && x.maxLevel >= level).FirstOrDefault();
        }

        return itemDB._shields.Where(x => x.minLevel <= level && x.maxLevel >= level).FirstOrDefault();
    }

    public EnemyCreature GetEnemyCreature(int index)
    {
        return enemyDB._enemies[index];
    }

    public LocationInfo GetLocation(int index)
    {
        return locationDB._locations[index];
    }

    public DungeonLocation GetDungeonLocation(int index)
    {
        return locationDB._dungeonLocations[index];
    }

    public Sprite GetSprite(E_ResourceType imageToLoad, int index)
    {
        // Folder plus generated name: enemy index 7 gives "Creatures/07". Weapons and shields get
        // only "Items/" because their generated name is empty. When nothing of sprite type
        // matches, the result is null.
        string assetName = System.String.Concat(GetAssetLocation(imageToLoad), GetNameToLoad(imageToLoad, index));
        Sprite sprite = Resources.Load(assetName, typeof(Sprite)) as Sprite;

        return sprite;
    }

    public Sprite GetSprite(E_ResourceType imageToLoad, string assetName)
    {
        string assetLocation = System.String.Concat(GetAssetLocation(imageToLoad), assetName);
        Sprite sprite = Resources.Load(assetLocation, typeof(Sprite)) as Sprite;

        return sprite;
    }

    public Sprite GetSprite(E_ResourceType imageToLoad, E_ItemClass itemClass)
    {
        // Joins the folder for the given type with "sym_" and the lower-cased class name.
        string assetName = System.String.Concat(GetAssetLocation(imageToLoad), "sym_", itemClass.ToString().ToLower());
        Sprite sprite = Resources.Load(assetName, typeof(Sprite)) as Sprite;

        return sprite;
    }

    private string GetAssetLocation(E_ResourceType imageToLoad)
    {
        string path = string.Empty;

        // Unlisted types leave the path empty, so the name is looked up at the Resources root.
        switch (imageToLoad)
        {
            case E_ResourceType.enemy:
                path = "Creatures/";
                break;

            case E_ResourceType.location:
                path = "Locations/";
                break;

            case E_ResourceType.dungeonLocation:
                path = "DungeonLocations/";
                break;

            case E_ResourceType.shield:
            case E_ResourceType.weapon:
                path = "Items/";
                break;

            case E_ResourceType.locationIcon:
                path = "LocationIcons/";
                break;

            case E_ResourceType.itemClass:
                path = "ClassIcons/";
                break;

            default:
                break;
        }

        return path;
    }

    private string GetNameToLoad(E_ResourceType imageToLoad, int index)
    {
        string imageToLoadName = string.Empty;

        switch (imageToLoad)
        {
            case E_ResourceType.enemy:
                // PadLeft pads to at least two digits: 7 becomes "07", 12 stays "12" and 123 keeps
                // three digits.
                imageToLoadName = index.ToString().PadLeft(2, '0');
                break;

            case E_ResourceType.location:
                imageToLoadName = "location_" + index.ToString().PadLeft(2, '0');
                break;

            case E_ResourceType.dungeonLocation:
                imageToLoadName = "map_" + index.ToString().PadLeft(2, '0');
                break;

            case E_ResourceType.shield:
            case E_ResourceType.weapon:
                imageToLoadName = string.Empty;
                break;

            case E_ResourceType.locationIcon:
                imageToLoadName = "Location_dot_" + index.ToString().PadLeft(2, '0');
                break;

            case E_ResourceType.itemClass:
                // The name comes from the resource type itself, not from the index, so every index
                // gives the same name.
                imageToLoadName = "sym_" + imageToLoad.ToString().ToLower();
                break;
            default:
                break;
        }

        return imageToLoadName;
    }


}
