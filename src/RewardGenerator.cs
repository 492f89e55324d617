/*
 * Decides what, if anything, the player gets after a win, and writes it straight into the saved
 * preferences. Unlocks and the last boss always give one location reward. Otherwise one candidate
 * is drawn uniformly after filtering out owned actions, capped or lopsided upgrades and a
 * location-scaled roll.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Handles the generation of rewards after a an enemy is defeated
/// </summary>
public class RewardGenerator
{

    /// <summary>
    /// Range(0, 100) gives 0-99, so below 70 means a 70% chance of nothing. The roll is ignored
    /// when an unlock or the last boss is involved.
    /// </summary>
    public static List<DungeonReward> GetRewards(List<E_Equipment> possibleRewardsList, bool locationUnlocked, bool lastBossDefeated, bool locationDefeated, int locID)
    {

        //most of the time no reward is given
        if (UnityEngine.Random.Range(0, 100) < 70 && !locationUnlocked && !lastBossDefeated)
        {
            return new List<DungeonReward>();
        }

        // For a finished main location (ID below 8), the caller's list is replaced by all six
        // reward kinds.
        if (locationDefeated && locID < 8)
        {
            possibleRewardsList = GetRewardsForCompletedLocation();
        }

        if (locationUnlocked || lastBossDefeated)
        {
            List<DungeonReward> dungeonlocationKey = new List<DungeonReward>();
            
            dungeonlocationKey.Add(new DungeonReward { rewardType = E_Equipment.Location, isNewShield = false, isNewWeapon = false, isLocationUnlocked = locationUnlocked });

            return dungeonlocationKey;
        }
        
        // Works on a copy so filtering never changes the caller's list.
        List<E_Equipment> possibleRewardsNew = new List<E_Equipment>(possibleRewardsList);

        FilterOutRewards(possibleRewardsNew, locID);

        //if player has max level items and max level actions, they wont get a reward
        if (possibleRewardsNew.Count == 0)
        {
            return new List<DungeonReward>();
        }

        // The integer Range excludes its maximum, so every remaining entry is equally likely.
        E_Equipment reward = possibleRewardsNew[Random.Range(0, possibleRewardsNew.Count)];

        // Images are captured before the upgrade so the flags below show whether one level step
        // crossed into a different item's range.
        string currentWeaponDesc = DBHandler.Instance.GetItem(E_Equipment.Sword, PlayerPreferences.pp.weaponLevel).itemImage;
        string currentShieldDesc = DBHandler.Instance.GetItem(E_Equipment.Shield, PlayerPreferences.pp.shieldLevel).itemImage;

        ActuallyGetRewards(reward);

        return new List<DungeonReward>
                {
                    new DungeonReward { rewardType = reward,
                        isNewShield = (!DBHandler.Instance.GetItem(E_Equipment.Shield, PlayerPreferences.pp.shieldLevel).itemImage.Equals(currentShieldDesc)),
                        isNewWeapon = !DBHandler.Instance.GetItem(E_Equipment.Sword, PlayerPreferences.pp.weaponLevel).itemImage.Equals(currentWeaponDesc),
                        isLocationUnlocked = locationUnlocked } };

    }


    private static List<E_Equipment> GetRewardsForCompletedLocation()
    {
        List<E_Equipment> returnRewards = new List<E_Equipment>();

        returnRewards.Add(E_Equipment.Potion);
        returnRewards.Add(E_Equipment.Summon);
        returnRewards.Add(E_Equipment.Shuffle);
        returnRewards.Add(E_Equipment.Annihilate);
        returnRewards.Add(E_Equipment.Sword);
        returnRewards.Add(E_Equipment.Shield);


        return returnRewards;
    }

    /// <summary>
    /// Edits the list in place. The roll below succeeds when under 5 + locID out of 100, so 8% at
    /// ID 3. A hit drops both the sword and shield upgrades.
    /// </summary>
    public static void FilterOutRewards(List<E_Equipment> possibleRewards, int locID)
    {
        //small chance that no item upgrade is given
        bool superSizeUpgrade = Random.Range(0, 100) < 5 + locID;

        //filter for current player possesions - dont give away actions the player already has
        if (PlayerPreferences.pp.actions[(int)E_PlayerActions.HealPotion] > 0)
        {
            // Owning one or more uses of an action removes it; Remove does nothing when the entry
            // is absent.
            possibleRewards.Remove(E_Equipment.Potion);
        }

        if (PlayerPreferences.pp.actions[(int)E_PlayerActions.Shuffle] > 0)
        {
            possibleRewards.Remove(E_Equipment.Shuffle);

        }

        if (PlayerPreferences.pp.actions[(int)E_PlayerActions.Summon] > 0)
        {
            possibleRewards.Remove(E_Equipment.Summon);
        }

        if (PlayerPreferences.pp.actions[(int)E_PlayerActions.Annihilate] > 0)
        {
            possibleRewards.Remove(E_Equipment.Annihilate);
        }


        //weapon already max level
        if ((PlayerPreferences.pp.weaponLevel >= 80 && locID < 5) || PlayerPreferences.pp.weaponLevel >= 130 || superSizeUpgrade)
        {
            // The weapon stops at 80 in locations below 5, and at 130 anywhere.
            possibleRewards.Remove(E_Equipment.Sword);
        }
        //keep weapon and shield levels close to each other
        else if ((PlayerPreferences.pp.weaponLevel - PlayerPreferences.pp.shieldLevel > 7))
        {
            // Applies only below the cap: a weapon more than 7 levels above the shield is held
            // back, so 20 against 12 blocks it and 20 against 13 does not.
            possibleRewards.Remove(E_Equipment.Sword);
        }

        if ((PlayerPreferences.pp.shieldLevel >= 70 && locID < 5) || PlayerPreferences.pp.shieldLevel >= 130 || superSizeUpgrade)
        {
            possibleRewards.Remove(E_Equipment.Shield);
        } else if ((PlayerPreferences.pp.shieldLevel - PlayerPreferences.pp.weaponLevel > 7))
        {
            // Mirrors the weapon rule, with the shield capped at 70 below location 5.
            possibleRewards.Remove(E_Equipment.Shield);
        }
    }

    //given a reward, make it actually happen
    public static void ActuallyGetRewards(E_Equipment reward)
    {
        // Actions add one use, and sword or shield add one level; Location and other values change
        // nothing.
        switch (reward)
        {
            case E_Equipment.Potion:
                PlayerPreferences.pp.actions[(int)E_PlayerActions.HealPotion]++;
                break;

            case E_Equipment.Shuffle:
                PlayerPreferences.pp.actions[(int)E_PlayerActions.Shuffle]++;
                break;

            case E_Equipment.Summon:
                PlayerPreferences.pp.actions[(int)E_PlayerActions.Summon]++;
                break;

            case E_Equipment.Annihilate:
                PlayerPreferences.pp.actions[(int)E_PlayerActions.Annihilate]++;
                break;

            case E_Equipment.Shield:
                PlayerPreferences.pp.shieldLevel++;
                break;

            case E_Equipment.Sword:
                PlayerPreferences.pp.weaponLevel++;
                break;
        }
    }

}
