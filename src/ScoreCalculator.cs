using UnityEngine;

/// <summary>
/// turns the raw data into a list to be ingested by the display layer
/// </summary>
public class ScoreCalculator
{

    /// <summary>
    /// Applies base plus bonus XP, carries leftover XP through as many level-ups as it covers, and
    /// saves both to preferences.
    /// </summary>
    public static GameResult CalculateScore(int longestChain, int damageTaken, int numberOfAttacks, int locationID, int baseScore)
    {
        GameResult gameResult = new GameResult
        {
            levelBefore = PlayerPreferences.pp.level,
            xpBefore = PlayerPreferences.pp.xp,
            xpReceivedBase = baseScore,
            xpToLevelUp = NextLevelXP(PlayerPreferences.pp.level),
            xpReceivedBonus = BonusScore(longestChain, numberOfAttacks, locationID)
        };

        int playerLevel = PlayerPreferences.pp.level;
        int playerCurrentXP = PlayerPreferences.pp.xp;

        int score = baseScore + BonusScore(longestChain, numberOfAttacks, locationID);
        playerCurrentXP += score;

        // Level 0 needs 0 XP, so this loop only ends for levels of 1 or more.
        while (NextLevelXP(playerLevel) <= playerCurrentXP)
        {
            playerCurrentXP -= NextLevelXP(playerLevel);
            playerLevel++;
        }

        PlayerPreferences.pp.level = playerLevel;
        PlayerPreferences.pp.xp = playerCurrentXP;
        gameResult.xpNow = playerCurrentXP;
        gameResult.levelNow = playerLevel;

        return gameResult; 
    }

    ///xp gets harder to acrue at the next level
    public static int NextLevelXP(int level)
    {
        // Example: level 3 needs 9000 XP.
        return 1000 * level * level;
    }

    //allows for more xp to be awarded based on the location
    public static int BonusScore(int longestChain, int numberOfAttacks, int locationID)
    {
        //defeating the creature in fewer attacks gives an extra bonus
        if (numberOfAttacks < 6)
        {
            // Example: chain 5, 4 attacks, location 2 gives (200 + 400) * 2 = 1200.
            return (longestChain * 20 * locationID + (6 - numberOfAttacks) * 100 * locationID) * 2;
        }
            
            
        return (longestChain * 20 * locationID) * 2;
    }
}
