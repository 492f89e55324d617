/*
 * Gathers what one fight needs. Construction picks the next enemy for the location and sets its
 * stats. It looks up the weapon and shield for the player's current levels, with their sprites and
 * class icons. It then loads either the location's own picture or a random dungeon map. Every
 * lookup goes through DBHandler.Instance.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

//hold game data for local gameplay
public class GameData
{
    public EnemyCreature enemy;
    public Sprite enemySprite;

    public Item weapon;
    public Sprite weaponSprite;

    public Item shield;
    public Sprite shieldSprite;

    public Sprite shieldClass;
    public Sprite weaponClass;


    public Location location;
    public Sprite locationSprite;

    public Sprite dungeonLocationSprite;

    public int xpReward;
    public int xpToLevelUp;

    public List<DungeonReward> rewards;
    public List<E_BoardModification> boardModifications;

    public GameData(bool newLocation, Location location)
    {
        this.location = location;

        boardModifications = new List<E_BoardModification>();

        SetupData(newLocation);

    }

    public void SetupData(bool newLocation)
    {
        GetNextEnemy();
        LoadNewItems();
        
        if (newLocation)
        {
            // Uses the same pattern as DBHandler's index loader for locations, so ID 3 loads
            // "Locations/location_03".
            locationSprite = DBHandler.Instance.GetSprite(E_ResourceType.location, "location_" + location.locationInfo.locationID.ToString().PadLeft(2, '0'));
          
        } else
        {
            LoadNewDungeonLocation();
        }



    }

    public void LoadNewItems()
    {
        weapon = DBHandler.Instance.GetItem(E_Equipment.Sword, PlayerPreferences.pp.weaponLevel);

        // Assumes the item database covers the current level; otherwise weapon is null and reading
        // itemImage throws.
        weaponSprite = DBHandler.Instance.GetSprite(E_ResourceType.weapon, weapon.itemImage);

        weaponClass = DBHandler.Instance.GetSprite(E_ResourceType.itemClass, weapon.itemClass);

        shield = DBHandler.Instance.GetItem(E_Equipment.Shield, PlayerPreferences.pp.shieldLevel);

        shieldSprite = DBHandler.Instance.GetSprite(E_ResourceType.shield, shield.itemImage);

        shieldClass = DBHandler.Instance.GetSprite(E_ResourceType.itemClass, shield.itemClass);
    }

    public void LoadNewDungeonLocation()
    {
        // The integer Range excludes its upper bound, so this picks a map from map_01 to map_16.
        dungeonLocationSprite = DBHandler.Instance.GetSprite(E_ResourceType.dungeonLocation, "map_" + UnityEngine.Random.Range(1, 17).ToString().PadLeft(2, '0'));
    }

    public void GetNextEnemy()
    {
        // GetMonster returns a zero-based database index, while possibleMonsters holds one-based
        // IDs, hence the +1. A returned 4 looks up the slot holding ID 5.
        int index = Location.GetMonster(location.locationInfo.possibleMonsters, location.locationInfo.possibleMonsterProbabilities, location.locationData.maxEnemyDefeatedIndex, location.locationData.enemyDefeated.ToList());

        int enemyProbability = location.locationInfo.possibleMonsterProbabilities[location.locationInfo.possibleMonsters.IndexOf(index + 1)];
        int maxProbability = location.locationInfo.possibleMonsterProbabilities.Max();
        int enemyIndex = location.locationInfo.possibleMonsters.IndexOf(index + 1);

        // The creature is the database's own list entry, so the stats set below are written onto
        // that shared record.
        enemy = DBHandler.Instance.GetEnemyCreature(index);
        enemySprite = DBHandler.Instance.GetSprite(E_ResourceType.enemy, enemy.creatureImageID);
        // For stat setting, slot 9 of enemyDefeated being above zero counts as the location being
        // beaten.
        boardModifications = GetBoardModifications(enemyIndex);

        //for difficulty purposes set enemy stats
        EnemyStatsCalculator.SetEnemyStats(enemy, enemyProbability, maxProbability, location.locationInfo.locationID, enemyIndex, location.locationData.enemyDefeated[enemyIndex], (location.locationData.enemyDefeated[9] > 0));

    }

    private List<E_BoardModification> GetBoardModifications(int enemyIndex)
    {
        List<E_BoardModification> boardModifications = new List<E_BoardModification>();

        // Only location IDs 10 and 9 change the board; every other location gets an empty list.
        if (location.locationInfo.locationID == 10)
        {
            boardModifications.Add(E_BoardModification.BlockingTiles);
        }
        else if (location.locationInfo.locationID == 9)
        {
            boardModifications.Add(E_BoardModification.UniversalTiles);
        }

        return boardModifications;
    }


}
