/*
 * Pairs a location's static info with the player's saved progress. It also supplies static rules:
 * which locations are unlocked or visible given progress and purchased packs. It also chooses
 * which monster to fight next, weighted by the location's probabilities over the newest reached
 * slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class Location
{

    public LocationInfo locationInfo;
    public LocationData locationData;

    //saves the player data
    public static void SetLocation(Location loc, int locationIndex)
    {
        PlayerPreferences.pp.SaveData();
    }

    public static bool IsLocationUnlocked(int locID)
    {
        // Counts unlocked locations but leaves out indexes 8 and 9, so only the main sequence sets
        // the unlock point; four main locations unlocked gives 4.
        int locationUnlockedPoint = PlayerPreferences.pp.locationData.Where(x => x.locationUnlocked).Count();

        if (PlayerPreferences.pp.locationData[8].locationUnlocked)
        {
            locationUnlockedPoint--;
        }

        if (PlayerPreferences.pp.locationData[9].locationUnlocked)
        {
            locationUnlockedPoint--;
        }

        


        //packs are unlocked by purchase
        if (locID == 8)
        {
            if (PlayerPreferences.pp.packForestFoesBought)
            {
                return true;
            }
        } else if (locID == 9)
        {
            if (PlayerPreferences.pp.packFuriousFurriesBought)
            {
                return true;
            }
        }

        //paid account
        if (PlayerPreferences.pp.packExpansionBought)
        {
            //user has beaten the last boss - can pick any unlocked location
            if (PlayerPreferences.pp.locationData[7].enemyDefeated[9] > 0)
            {
                // Once location 7's boss slot is beaten, every ID below the unlock point is open;
                // before that, only the newest one is.
                return locID <= locationUnlockedPoint - 1; //8 locations, locking from index 0
            }

            return locID == locationUnlockedPoint - 1;

        } 

        //user hasnt paid
        if (locationUnlockedPoint == 5)
        {
            // Without the expansion, five unlocked main locations open every ID; otherwise only
            // the newest is open.
            return true;
        }

        return locID == locationUnlockedPoint-1;
    }


    public static bool IsLocationVisible(int locID)
    {
        //story versoin
        if (locID < 4)
        {
            // IDs 0-3 need only the unlock flag, 4-7 also need the expansion, and 8 and 9 need
            // their own pack.
            return PlayerPreferences.pp.locationData[locID].locationUnlocked;
        } else if (locID < 8)
        {
            return (PlayerPreferences.pp.locationData[locID].locationUnlocked && PlayerPreferences.pp.packExpansionBought);
        } else if (locID == 8)
        {
            return (PlayerPreferences.pp.locationData[locID].locationUnlocked && PlayerPreferences.pp.packForestFoesBought);
        } else if (locID == 9)
        {
            return (PlayerPreferences.pp.locationData[locID].locationUnlocked && PlayerPreferences.pp.packFuriousFurriesBought);
        }

        return false;
    }

    public static int GetMonster(List<int> possibleMonsters, List<int> possibleMonstersProbabilities, int maxEnemyDefeated, List<int> enemiesDefeatedList)
    {
        int enemyUnlockedCurrently = 0;

        // When every slot has at least one defeat, the saved maximum index decides progress;
        // otherwise the count of slots defeated more than once decides it.
        if (enemiesDefeatedList.Where(x => x > 0).Count() == 10)
        {
            enemyUnlockedCurrently = maxEnemyDefeated;
        } else
        {
            enemyUnlockedCurrently = enemiesDefeatedList.Where(x => x > 1).Count();
        }
     
        int remainingMonsters = 0;

        if (enemyUnlockedCurrently == 10)
        {
            // At exactly 10, one of all ten monsters is picked uniformly, since Range(0, 10)
            // yields 0 to 9.
            return possibleMonsters[UnityEngine.Random.Range(0, 10)] - 1;
        } else if (enemyUnlockedCurrently < 10)
        {
            enemyUnlockedCurrently++;
        } else //>10
        {
            enemyUnlockedCurrently = 10;
        }

        // The window covers up to four of the newest reached slots: a count of 7 becomes 8, then
        // slots 7, 6, 5 and 4.
        int minRange = ((enemyUnlockedCurrently - 5) >= 0) ? (enemyUnlockedCurrently - 5) : -1;

        for (int i = enemyUnlockedCurrently - 1; i > minRange; i--)
        {
            remainingMonsters += possibleMonstersProbabilities[i];
        }

        // Weighted pick from the newest slot downward: the weights are subtracted until the roll
        // falls inside one. With weights 10 and 20, a roll of 15 passes the first (15-10=5) and
        // lands on the second. If no slot is hit, the newest is kept.
        int randomProbability = UnityEngine.Random.Range(0, remainingMonsters);

        int index = enemyUnlockedCurrently - 1;

        for (int i = enemyUnlockedCurrently - 1; i > minRange; i--)
        {
            if (randomProbability < possibleMonstersProbabilities[i])
            {
                index = i;
                break;
            }

            randomProbability -= possibleMonstersProbabilities[i];
        }

        return possibleMonsters[index] - 1;

    }

    public static bool IsLocationDefeated(int enemyDefeated)
    {
        return enemyDefeated == 10;
    }

}

//data relating to the players plays: so how far in this location they got etc
[System.Serializable]
public class LocationData
{
    public bool storyPlayed;
    public bool locationUnlocked;
    public int maxEnemyDefeatedIndex;
    /// <summary>
    /// Holds one counter per monster slot; slot 9 above zero is read elsewhere as the location
    /// being beaten.
    /// </summary>
    public int[] enemyDefeated = new int[10];

}
