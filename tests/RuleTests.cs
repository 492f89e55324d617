using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: the enemy pick, rewards, XP and the chain rules.
/// </summary>
public class RuleTests : GameTest
{
    private static readonly List<E_Equipment> pool = new List<E_Equipment> { E_Equipment.Potion, E_Equipment.Shuffle, E_Equipment.Summon, E_Equipment.Annihilate, E_Equipment.Sword, E_Equipment.Shield };

    private static IEnumerable<int> Picks(int maxEnemyDefeated, params int[] enemyDefeated) => Enumerable.Range(0, 300)
        .Select(_ => Location.GetMonster(Enumerable.Range(1, 10).ToList(), Enumerable.Repeat(10, 10).ToList(), maxEnemyDefeated, enemyDefeated.ToList()))
        .Distinct().OrderBy(i => i);

    [Fact]
    public void GetMonsterPicksAmongTheNewestFourUnlockedThenAmongAll()
    {
        Assert.Equal(new[] { 0 }, Picks(0, new int[10]));
        // six slots beaten twice unlock the seventh: the window is slots 6 down to 3
        Assert.Equal(new[] { 3, 4, 5, 6 }, Picks(6, 2, 2, 2, 2, 2, 2, 0, 0, 0, 0));
        Assert.Equal(Enumerable.Range(0, 10), Picks(10, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1));
    }

    private static bool EverOffered(E_Equipment item, int locID) => Enumerable.Range(0, 100).Any(_ =>
    {
        List<E_Equipment> rewards = new List<E_Equipment>(pool);
        RewardGenerator.FilterOutRewards(rewards, locID);
        return rewards.Contains(item);
    });

    [Fact]
    public void RewardsLeaveOutOwnedSpellsAndCappedOrRunawayGearAndAnUnlockGivesTheLocationAlone()
    {
        Prefs.actions = new[] { 1, 0, 0, 1 };
        Assert.False(EverOffered(E_Equipment.Potion, 1) || EverOffered(E_Equipment.Annihilate, 1));
        Assert.True(EverOffered(E_Equipment.Shuffle, 1));

        // caps of 80 and 70 below location 5
        Prefs.weaponLevel = 80;
        Prefs.shieldLevel = 76;
        Assert.False(EverOffered(E_Equipment.Sword, 4) || EverOffered(E_Equipment.Shield, 4));
        Assert.True(EverOffered(E_Equipment.Sword, 5) && EverOffered(E_Equipment.Shield, 5));

        // neither may run more than 7 levels ahead of the other
        Prefs.weaponLevel = 8;
        Prefs.shieldLevel = 0;
        Assert.False(EverOffered(E_Equipment.Sword, 1));
        Assert.True(EverOffered(E_Equipment.Shield, 1));

        DungeonReward reward = Assert.Single(RewardGenerator.GetRewards(pool, true, false, false, 1));
        Assert.Equal((E_Equipment.Location, true), (reward.rewardType, reward.isLocationUnlocked));
        Assert.Equal((8, 0, 2), (Prefs.weaponLevel, Prefs.shieldLevel, Prefs.actions.Sum()));
    }

    [Fact]
    public void ScoreGivesABonusForFewAttacksAndCarriesXpThroughLevels()
    {
        Assert.Equal(800, ScoreCalculator.BonusScore(5, 5, 2));
        Assert.Equal(400, ScoreCalculator.BonusScore(5, 6, 2));

        Prefs.level = 1;
        Prefs.xp = 900;
        GameResult result = ScoreCalculator.CalculateScore(5, 0, 6, 1, 4000);
        // 900 + 4000 + 200: 1000 to reach level 2, 4000 more to reach 3
        Assert.Equal((3, 100), (Prefs.level, Prefs.xp));
        Assert.Equal((1, 3, 200), (result.levelBefore, result.levelNow, result.xpReceivedBonus));
    }

    [Fact]
    public void ChainsIgnoreBlockingTilesTakeUniversalOnesAndEndAtATileThatIsNoNeighbour()
    {
        UI.SelectLocation(0);
        PaintApart();
        Paint(Color.black, (0, 0));
        Chain((0, 0), (1, 0));
        Assert.Equal(25, Tiles.Length);

        Paint(Playable(0), (0, 2), (2, 2));
        Paint(Color.white, (1, 2));
        Chain((0, 2), (1, 2), (2, 2));
        // three tiles deal 1 and cost the player half the first damage entry, rounded up
        Assert.Equal((9, 19), (Board.enemy.health.curHealth, Board.player.GetHealth()));
        Settle();

        PaintApart();
        BoardTile far = Tile(2, 0);
        Chain((0, 0), (2, 0));
        // the chain ended with its one tile, which hurts the player by the second entry
        Assert.Equal((9, 17), (Board.enemy.health.curHealth, Board.player.GetHealth()));
        Assert.True(far.gameObject.activeSelf);
    }
}
