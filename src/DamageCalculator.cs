using UnityEngine;

/// <summary>
/// class for calculating damages
/// </summary>
public class DamageCalculator
{

    ///damage calculator based on the number of tiles connected
    /// 
    /// player leveling will change the amount of dmg done
    public static int CalculateDmg(int tilesConnected)
    {
        // Scales with the square of tiles past two plus the weapon level. Example at level 0 with
        // 5 tiles: ceil(9/19 + 2 + 0) = 3.
        return Mathf.CeilToInt((((1 + PlayerPreferences.pp.weaponLevel) * (tilesConnected - 2) * (tilesConnected - 2)) / 19f) + (tilesConnected - 3) + PlayerPreferences.pp.weaponLevel);
    }

    //only thing affecting base enemy dmg currently is the elvel of the player weapon 
    public static int CalculateBaseEnemyDamage()
    {
        // Level 0 gives 2, level 130 gives 162.
        return Mathf.CeilToInt((160f * (PlayerPreferences.pp.weaponLevel / 130f)) + 2);
    }

    public static float CalculateRoundsOnlyThreeTiles(int creatureHealth)
    {
        return creatureHealth / (((1 + PlayerPreferences.pp.weaponLevel) / 19f) + PlayerPreferences.pp.weaponLevel);
    }

    //player health depends on the level of the player weapon
    public static int CalculateHealth()
    {
        // The ceil is taken before multiplying by 14, so health steps in multiples of 14. Example
        // at level 0: ceil(1/19) * 14 = 14.
        return Mathf.CeilToInt(((1f + PlayerPreferences.pp.weaponLevel) / 19f) + PlayerPreferences.pp.weaponLevel) * 14;
    }
}
