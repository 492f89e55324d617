/*
 * Drives the flow of a run from location choice to the end of each battle. SelectLocation checks
 * that the location is visible and unlocked, then builds the Location and the GameData that
 * NextEnemy later reuses, so SelectLocation must run before the first NextEnemy. Both go through
 * StartBattle, which clears the last battle's screens, sets up the enemy, the board and the spell
 * buttons, and starts the battle music. SomeoneWon records the outcome in PlayerPreferences and,
 * on a win, updates location progress, XP and rewards and opens the first reward screen. In either
 * case it may offer a rewarded ad when no reward was won, and then saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game's flow: the map and continue buttons start a battle, and SomeoneWon shows its end
/// with the XP, the reward screens and the ad flag.
/// </summary>
public class GameUIManager : Singleton<GameUIManager>
{
    public MainGamePanel gamePanel;
    public UpgradeController upgradeReward;
    public SpellRewardController spellReward;
    public GameObject adFlag;
    public Text resultText;

    /// <summary>
    /// Set by SelectLocation and refreshed by NextEnemy; SomeoneWon reads its location, enemy and
    /// rewards.
    /// </summary>
    private GameData gameData;
    /// <summary>
    /// Picked in SomeoneWon when the ad flag is shown, and handed to the ad when the flag is
    /// clicked.
    /// </summary>
    private E_Equipment adReward;

    public void SelectLocation(int locationIndex)
    {
        if (!Location.IsLocationVisible(locationIndex) || !Location.IsLocationUnlocked(locationIndex))
        {
            Debug.Log("Location " + locationIndex + " is locked");
            return;
        }

        Location loc = new Location { locationInfo = DBHandler.Instance.GetLocation(locationIndex), locationData = PlayerPreferences.pp.locationData[locationIndex] };
        PlayerPreferences.pp.curLocation = loc;
        Location.SetLocation(loc, locationIndex);

        gameData = new GameData(true, loc);
        StartBattle();
    }

    public void NextEnemy()
    {
        // Reuses the GameData built by the last SelectLocation; before any SelectLocation this
        // field is still null.
        gameData.SetupData(false);
        StartBattle();
    }

    private void StartBattle()
    {
        // Hides the reward screens, the ad flag and the result line left from the previous battle
        // before the new enemy is shown.
        upgradeReward.Reset();
        spellReward.Reset();
        HideAdFlag();
        resultText.text = string.Empty;

        GameBoardManager.instance.enemy.SetCreature(gameData.enemySprite, gameData.enemy.creatureName, gameData.enemy.health, gameData.enemy.dmg);
        GameBoardManager.instance.Initialise(gameData.boardModifications, gamePanel);
        GameBoardManager.instance.SetupBoard();
        gamePanel.SetActionButtons();

        AudioHandler.instance.PlayMusic(E_ThemeMusic.Battle);
        AudioHandler.instance.PlaySound(E_SoundType.EnemyReveal);
    }

    public void SomeoneWon(E_PlayerType winner, int longestChain, int numberOfAttacks, int damageTaken, int score = 0)
    {
        PlayerPreferences pp = PlayerPreferences.pp;
        Location loc = gameData.location;
        // Counted for wins and losses alike, before the outcome branches.
        pp.enemiesEncountered++;
        // A fresh empty list, so after a loss the count is 0 and the ad offer below can apply.
        gameData.rewards = new List<DungeonReward>();

        if (winner == E_PlayerType.Player)
        {
            AudioHandler.instance.PlaySound(E_SoundType.Victory);
            pp.enemiesSlain++;

            // the enemy's slot in this location; slot 9 is the boss
            int enemyIndex = loc.locationInfo.possibleMonsters.IndexOf(DBHandler.Instance.enemyDB._enemies.IndexOf(gameData.enemy) + 1);
            // Read before the increment below; checked afterwards, the count for slot 9 could
            // never be 0.
            bool firstBossWin = enemyIndex == 9 && loc.locationData.enemyDefeated[9] == 0;
            loc.locationData.enemyDefeated[enemyIndex]++;
            // Holds one past the highest slot beaten: beating slot 3 raises it to at least 4.
            loc.locationData.maxEnemyDefeatedIndex = Mathf.Max(loc.locationData.maxEnemyDefeatedIndex, enemyIndex + 1);

            // the first boss win of a story location unlocks the next one
            int locationIndex = loc.locationInfo.locationID - 1;
            bool locationUnlocked = false;
            if (firstBossWin && locationIndex < 7 && !pp.locationData[locationIndex + 1].locationUnlocked)
            {
                pp.locationData[locationIndex + 1].locationUnlocked = true;
                locationUnlocked = true;
            }
            // The final boss sits at index 7 when the pack expansion is bought and at index 3
            // otherwise, and only its first defeat counts.
            bool lastBossDefeated = firstBossWin && locationIndex == (pp.packExpansionBought ? 7 : 3);

            GameResult result = ScoreCalculator.CalculateScore(longestChain, damageTaken, numberOfAttacks, loc.locationInfo.locationID, score);
            if (result.levelNow > result.levelBefore)
            {
                AudioHandler.instance.PlaySound(E_SoundType.LevelUp);
                AchievementHandler.ah.LevelUpAchievement();
            }

            gameData.rewards = RewardGenerator.GetRewards(loc.locationInfo.possibleRewards, locationUnlocked, lastBossDefeated, Location.IsLocationDefeated(loc.locationData.maxEnemyDefeatedIndex), loc.locationInfo.locationID);
            gameData.LoadNewItems();

            // Every reward adds to numOfRewards, but only the first opens a screen; a Location
            // reward only plays a sound.
            if (gameData.rewards.Count > 0)
            {
                pp.numOfRewards += gameData.rewards.Count;
                DungeonReward reward = gameData.rewards[0];

                switch (reward.rewardType)
                {
                    case E_Equipment.Sword:
                    case E_Equipment.Shield:
                        upgradeReward.Initialise(gameData);
                        upgradeReward.Show();
                        AudioHandler.instance.PlaySound(reward.isNewWeapon || reward.isNewShield ? E_SoundType.RewardWeaponNew : E_SoundType.RewardWeaponUpgrade);
                        break;
                    case E_Equipment.Location:
                        AudioHandler.instance.PlaySound(E_SoundType.RewardMap);
                        break;
                    default:
                        spellReward.Initialise(gameData);
                        spellReward.Show();
                        AudioHandler.instance.PlaySound(E_SoundType.RewardSpell);
                        break;
                }
            }

            AchievementHandler.ah.CheckRewardAchievements(gameData.weapon.itemClass, gameData.shield.itemClass);
            AchievementHandler.ah.LocationDefeatedAchievements(loc);
            AchievementHandler.ah.LocationUnlockAchievements();

            // For example "victory! xp +40 +10 bonus, level 3, xp 120/300", where the last number
            // is the XP that level needs.
            resultText.text = "victory! xp +" + result.xpReceivedBase + " +" + result.xpReceivedBonus + " bonus, level " + result.levelNow + ", xp " + result.xpNow + "/" + ScoreCalculator.NextLevelXP(result.levelNow);
        }
        else
        {
            AudioHandler.instance.PlaySound(E_SoundType.Loose);
            AchievementHandler.ah.CheckDeathAchievements();
            resultText.text = "you lost";
        }

        AchievementHandler.ah.CheckNumberOfBattlesAchievements();
        AchievementHandler.ah.CheckSpellAchievements();

        // without a reward, a video ad may offer one
        if (gameData.rewards.Count == 0 && AdHandler.ah.IsAdLoaded())
        {
            // A copy, so filtering leaves the location's own reward pool untouched.
            List<E_Equipment> adRewards = new List<E_Equipment>(loc.locationInfo.possibleRewards);
            RewardGenerator.FilterOutRewards(adRewards, loc.locationInfo.locationID);

            if (adRewards.Count > 0)
            {
                // The int overload of Random.Range excludes its upper bound, so the index runs
                // from 0 to Count - 1.
                adReward = adRewards[Random.Range(0, adRewards.Count)];
                adFlag.SetActive(true);
            }
        }

        // Saved after both outcomes, once every counter above has changed.
        pp.SaveData();
    }

    public void AdFlagClicked()
    {
        AdHandler.ah.ShowAd(adReward);
    }

    public void HideAdFlag()
    {
        adFlag.SetActive(false);
    }
}
