using UnityEngine;
using System.Collections.Generic;

public class EnemyStatsCalculator
{

    public static void SetEnemyStats(EnemyCreature enemy, int enemyProbability, int maxProbability, int locationID, int enemyIndex, int enemyDefeated, bool locationDefeated)
    {
        // IDs above 8 use stats tied to the player's gear, while lower IDs use location-based
        // stats.
        if (locationID > 8)
        {
            //The Forest
            CalculateStatsForFF(enemy);
        } else
        {
            //all other locations
            CalculateStatsForBasicGame(enemy, locationID, locationDefeated, enemyIndex);
        }

    }

    //only used for the forest foes
    private static void CalculateStatsForFF(EnemyCreature enemy)
    {
        int maxHealth = DamageCalculator.CalculateHealth() + 6;

        int baseEnemyDmg = DamageCalculator.CalculateBaseEnemyDamage();

        enemy.dmg = new List<int>();
        // Two damage values are kept, a light hit at half base and a full hit.
        enemy.dmg.Add(baseEnemyDmg/2);
        enemy.dmg.Add(baseEnemyDmg);

        //during the first encounters the enemy has half health
        enemy.health = PlayerPreferences.pp.enemiesEncountered >= 3 ? maxHealth : maxHealth/2; 
    }

    //all other locations
    private static void CalculateStatsForBasicGame(EnemyCreature enemy, int locationID, bool locationDefeated,int enemyIndex)
    {
        
        //have to adjust it so that we have the updated damage for the location asociated with the boss 
        if (locationDefeated)
        {
            if (PlayerPreferences.pp.packExpansionBought)
            {
                // A beaten location fights like the last enemy of the final available location: 8
                // with the expansion pack, 4 without.
                locationID = 8;
            } else
            {
                locationID = 4;
            }

            enemyIndex = 9;
        }

        enemy.dmg = new List<int>();
        // Example: location 2 and enemy index 3 give damage 14 and 28.
        enemy.dmg.Add(((locationID - 1) * 10) + enemyIndex + 1);
        enemy.dmg.Add((((locationID - 1) * 10) + enemyIndex + 1) * 2);

        // Base 21 per step plus a quarter extra, plus 21. Example with step 13: 273 + 68.25 + 21 =
        // 362.25, ceiled to 363.
        int maxHealth = Mathf.CeilToInt(((21 * (enemyIndex + ((locationID - 1) * 10))) + (((21 * (enemyIndex + ((locationID - 1) * 10)))) / 4f)  + 21));

        //during the first encounters the enemy has half health
        enemy.health = PlayerPreferences.pp.enemiesEncountered >= 3 ? maxHealth : maxHealth / 2; 

    }

   



}
