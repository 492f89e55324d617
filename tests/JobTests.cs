/*
 * Tests that drive the game the way a player would, through location selection, swipes, painted
 * chains and spell clicks, and then check what is shown on screen or saved in Prefs. Each test
 * seeds Prefs fields first, then acts, then advances the game with Settle or EngineLoop.Run before
 * it asserts. The save tests reload through Scene.Load or Prefs.LoadData to show that values reach
 * the file. The shared helpers (Paint, Chain, Tile, Playable and the rest) come from GameTest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, each on what the player sees or what is saved.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void LongChainsHurtTheEnemyShortOnesThePlayerAndTheBoardRefillsOneShort()
    {
        UI.SelectLocation(0);
        // The five tiles take the halved 10 health down to 7. Tiles.Length is 24, so the refill
        // leaves the board one short of 25.
        PaintedChain(5);

        // creature 01 at location 1 has 21 health, halved for a new player; five tiles deal 3
        Assert.Equal(7, Board.enemy.health.curHealth);
        Assert.Equal("75", UI.gamePanel.scoreText.text);
        Assert.Equal(24, Tiles.Length);

        PaintedChain(2);
        // two tiles hurt the player by the first entry of the enemy's damage list [1, 2]
        Assert.Equal(19, Board.player.GetHealth());
        // Enemy health is still 7, so a two-tile chain does no damage to the enemy.
        Assert.Equal(7, Board.enemy.health.curHealth);

        // a tile spawned on its own shows its colour on the child's sprite
        BoardTile tile = Tiles[0];
        tile.SpawnTile(Playable(1));
        // The colour is read from the sprite on child 0, not from the tile object itself.
        Assert.Equal(Playable(1), tile.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void ARightSwipeTurnsTheBoardCounterClockwiseAndGravityWithIt()
    {
        UI.SelectLocation(0);
        Swipe(50f);
        // under 5% of the screen: no turn, and the first-time tutorial runs on
        Assert.Equal(0f, Board.transform.eulerAngles.z);
        Assert.True(Scene.swipeDetector.swipeAnimCG.alpha > 0f);

        // A 300 swipe passes the threshold, which turns the board and hides the tutorial.
        Swipe(300f);
        // The angle is rounded because eulerAngles is a float and may come back near 90 rather
        // than exactly 90.
        Assert.Equal(90.0, Math.Round(Board.transform.eulerAngles.z));
        Assert.Equal(0f, Scene.swipeDetector.swipeAnimCG.alpha);

        PaintApart();
        Paint(Playable(0), (0, 2), (1, 2), (2, 2));
        BoardTile[] removed = { Tile(0, 2), Tile(1, 2), Tile(2, 2) };
        // These references are taken before the chain so that their new X can be checked after
        // gravity settles.
        BoardTile third = Tile(3, 2), fourth = Tile(4, 2);
        Chain((0, 2), (1, 2), (2, 2));
        Settle();

        // the row fell toward x = 0 and two of the removed tiles came back in from x = 4
        Assert.Equal((0, 1), (third.X, fourth.X));
        // Row y = 2 holds only four tiles, the same one-short refill as in the first test.
        Assert.Equal(new[] { 0, 1, 2, 3 }, Tiles.Where(tile => tile.Y == 2).Select(tile => tile.X).OrderBy(x => x));
        // The removed tile objects come back as the refill, so they are found again by reference.
        Assert.Contains(Tile(2, 2), removed);
        Assert.Contains(Tile(3, 2), removed);
    }

    [Fact]
    public void SpellsHealShuffleSummonAndAnnihilateUntilNoneAreLeft()
    {
        // The counts are two heal potions and one of each other spell. Index 2 is the summon
        // count, as the later reset of Prefs.actions[2] shows.
        Prefs.actions = new[] { 2, 1, 1, 1 };
        UI.SelectLocation(0);
        Assert.All(UI.gamePanel.actionButtons, button => Assert.True(button.interactable));

        // six single tiles hurt the player by 2 each
        for (int i = 0; i < 6; i++)
            Chain((Tiles[0].X, Tiles[0].Y));
        Click(E_PlayerActions.HealPotion);
        // Six hits of 2 leave 20 − 12 = 8 health. The first potion brings this to 18, and the
        // second stops at 20.
        Assert.Equal(18, Board.player.GetHealth());
        Click(E_PlayerActions.HealPotion);
        Assert.Equal(20, Board.player.GetHealth());

        Click(E_PlayerActions.Summon);
        Settle();
        // Summon brings the board back up to a full 25.
        Assert.Equal(25, Tiles.Length);

        // Colours are keyed by tile object, so a shuffle must change some tile's colour and not
        // only the tiles' order.
        Dictionary<BoardTile, Color> before = Tiles.ToDictionary(tile => tile, tile => tile.Color);
        Click(E_PlayerActions.Shuffle);
        Settle();
        // Both sides reduce to sorted colour/count strings, so the multiset of colours is
        // unchanged.
        Assert.Equal(Counts(before.Values), Counts(Tiles.Select(tile => tile.Color)));
        Assert.Contains(Tiles, tile => tile.Color != before[tile]);

        foreach (BoardTile tile in Tiles)
            tile.ChangeColor(Playable(0));
        // Colour 1 is used on exactly two tiles, so Annihilate removing every colour-1 tile leaves
        // 25 − 2 = 23.
        Paint(Playable(1), (0, 0), (4, 4));
        Paint(Playable(2), (1, 1), (2, 2), (3, 3));
        Click(E_PlayerActions.Annihilate);
        Assert.DoesNotContain(Tiles, tile => tile.Color == Playable(1));
        Assert.Equal(23, Tiles.Length);

        Assert.Equal(new int[4], Prefs.actions);
        // Every count is back to zero, and every button turns off with it.
        Assert.All(UI.gamePanel.actionButtons, button => Assert.False(button.interactable));

        // no summon while five tiles still fall into six free cells, nor on a full 4x4 board after a 5x5 one
        Prefs.actions[2] = 1;
        Settle();
        (int x, int y)[] row = { (0, 0), (1, 0), (2, 0), (3, 0), (4, 0) };
        PaintApart();
        Paint(Playable(0), row);
        Chain(row);
        Click(E_PlayerActions.Summon);
        Settle();
        // Tiles.Length is still 23 after settling, so the summon added no tile.
        Assert.Equal(23, Tiles.Length);
        // A FourByFour rebuild gives 16 tiles. The refused summon leaves its count at 1.
        Board.Initialise(new List<E_BoardModification> { E_BoardModification.FourByFour }, UI.gamePanel);
        Board.SetupBoard();
        Click(E_PlayerActions.Summon);
        Settle();
        Assert.Equal((16, 1), (Tiles.Length, Prefs.actions[2]));
    }

    /// <summary>
    /// Each colour group becomes a sorted "colour count" string, so two collections compare by
    /// content whatever their order.
    /// </summary>
    private static IEnumerable<string> Counts(IEnumerable<Color> colors) => colors.GroupBy(c => c).Select(g => g.Key + " " + g.Count()).OrderBy(s => s);

    [Fact]
    public void ALocationSetsUpItsBoardGearArtAndEnemy()
    {
        Prefs.packFuriousFurriesBought = true;
        Prefs.locationData[9].locationUnlocked = true;
        UI.SelectLocation(9);
        // The location needs both the pack flag and its unlock. Its board has exactly one black
        // tile, the kind chains skip (see RuleTests).
        Assert.Single(Tiles, tile => tile.Color == Color.black);

        // GameData is built straight from location 8 without entering it. Its art name is
        // one-based: index 8 gives location_09.
        GameData lab = new GameData(true, new Location { locationInfo = DBHandler.Instance.GetLocation(8), locationData = Prefs.locationData[8] });
        Assert.Equal(new[] { E_BoardModification.UniversalTiles }, lab.boardModifications);
        Assert.Equal(("sword_wood", "shield_wood", "location_09"), (lab.weapon.itemImage, lab.shield.itemImage, lab.locationSprite.name));
        lab.SetupData(false);
        Assert.StartsWith("map_", lab.dungeonLocationSprite.name);

        // creature 01 at location 1: 21 health and damage [1, 2], half the health for the first three encounters
        UI.SelectLocation(0);
        // Health 21 becomes 10, halved and rounded down. The damage list is [1, 2].
        Assert.Equal((10, 1, 2), (Board.enemy.health.curHealth, Board.SetDamageList[0], Board.SetDamageList[1]));
        Prefs.enemiesEncountered = 3;
        UI.SelectLocation(0);
        Assert.Equal(21, Board.enemy.health.curHealth);
    }

    [Fact]
    public void AWinGivesXpAndProgressAFirstBossWinUnlocksTheNextLocationAndALossNoSlay()
    {
        UI.SelectLocation(0);
        PaintedChain(10);
        // score 200 and bonus (10*20 + 5*100)*2: level 0 -> 1 at once, 1000 more -> 2 with 600 left
        Assert.Equal((2, 600), (Prefs.level, Prefs.xp));
        // One win counts in slot 0 of location 0 and in both of the global tallies.
        Assert.Equal((1, 1, 1), (Prefs.locationData[0].enemyDefeated[0], Prefs.enemiesSlain, Prefs.enemiesEncountered));

        // the boss, slot 9, is the only one its window may pick
        Prefs.locationData[0].enemyDefeated = new[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 0 };
        List<int> weights = DBHandler.Instance.GetLocation(0).possibleMonsterProbabilities;
        // Zeroing the weights of slots 6–8 leaves slot 9 as the only choice in the window.
        weights[6] = weights[7] = weights[8] = 0;
        Prefs.weaponLevel = 30;
        UI.NextEnemy();
        PaintedChain(10);
        Assert.Equal(1, Prefs.locationData[0].enemyDefeated[9]);
        Assert.True(Prefs.locationData[1].locationUnlocked);
        // A first boss win plays the reward-map sound as well as unlocking location 1.
        Assert.True(Played("rewardMap"));

        UI.NextEnemy();
        LoseBattle();
        // A loss raises enemiesEncountered to 3 but leaves enemiesSlain at 2.
        Assert.Equal((2, 3), (Prefs.enemiesSlain, Prefs.enemiesEncountered));
        Assert.Equal("you lost", UI.resultText.text);
    }

    [Fact]
    public void TheMapOpensLocationsByProgressAndPacks()
    {
        // a free player enters only the newest unlocked location
        Assert.True(Location.IsLocationVisible(0) && Location.IsLocationUnlocked(0));
        Assert.False(Location.IsLocationVisible(1) || Location.IsLocationUnlocked(1));
        // Only the newest unlocked location can be entered, so location 2 opens while location 1
        // stays shut.
        Unlock(0, 1, 2);
        Assert.True(Location.IsLocationUnlocked(2));
        Assert.False(Location.IsLocationUnlocked(1));
        // all once five are unlocked, though the fifth shows only with the expansion
        Unlock(3, 4);
        Assert.True(Location.IsLocationUnlocked(1));
        // With five unlocked, location 1 opens again, but location 4 stays hidden without the
        // expansion.
        Assert.False(Location.IsLocationVisible(4));

        Prefs.packForestFoesBought = true;
        // The forest pack alone does not show location 8; it also needs its own unlock flag.
        Assert.False(Location.IsLocationVisible(8));
        Unlock(8);
        Assert.True(Location.IsLocationVisible(8) && Location.IsLocationUnlocked(8));

        // with the expansion, only the newest until its last boss falls, then any
        Prefs.packExpansionBought = true;
        Unlock(5, 6, 7);
        Assert.True(Location.IsLocationVisible(5) && Location.IsLocationUnlocked(7));
        Assert.False(Location.IsLocationUnlocked(3));
        // Defeating slot 9 of location 7 lifts the newest-only rule, which reopens location 3.
        Prefs.locationData[7].enemyDefeated[9] = 1;
        Assert.True(Location.IsLocationUnlocked(3));
    }

    /// <summary>
    /// Only the flags are set; nothing else in Prefs changes.
    /// </summary>
    private static void Unlock(params int[] locations)
    {
        foreach (int i in locations)
            Prefs.locationData[i].locationUnlocked = true;
    }

    /// <summary>
    /// A serializable type the loader does not expect, written into bc.dat to make loading fail.
    /// </summary>
    [Serializable]
    private class Foreign { }

    [Fact]
    public void ProgressAndSwitchesSurviveALoadAndAForeignTypeIsRefused()
    {
        Prefs.level = 4;
        Prefs.locationData[2].enemyDefeated[5] = 3;
        // Each call flips a switch from on to off; the reload later shows both as false.
        AudioHandler.instance.ChangeSound();
        AudioHandler.instance.ChangeFX();

        // The engine is reset and the scene reloaded, so the values must come back from the save
        // rather than from memory.
        EngineLoop.Reset();
        Scene.Load();
        Assert.Equal((4, 3), (Prefs.level, Prefs.locationData[2].enemyDefeated[5]));
        Assert.False(Prefs.soundMusic || Prefs.soundFX);

#pragma warning disable SYSLIB0011 // the game's save format
        // The save file in persistentDataPath is overwritten with a Foreign object.
        using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "bc.dat")))
            new BinaryFormatter().Serialize(file, new Foreign());
#pragma warning restore SYSLIB0011
        Assert.Throws<SerializationException>(() => Prefs.LoadData());
    }

    [Fact]
    public void BattleMusicCrossfadesAndTheMusicSwitchStopsIt()
    {
        // Source 0 carries the theme and source 1 the battle music, as the assertions below show.
        AudioSource[] sources = AudioHandler.instance.GetComponents<AudioSource>();
        UI.SelectLocation(0);
        // Running 1.5 seconds outlasts the one-second crossfade, so volumes have reached their end
        // values.
        EngineLoop.Run(1.5f);
        Assert.True(sources[1].isPlaying);
        Assert.Equal(("battleMusic", 1f), (sources[1].clip.name, sources[1].volume));
        Assert.False(sources[0].isPlaying);

        // changes within the crossfade's second leave the newest track playing alone
        for (int i = 0; i < 3; i++)
        {
            UI.SelectLocation(0);
            EngineLoop.Run(0.3f);
        }
        // After the last change, a further second lets the final fade complete.
        EngineLoop.Run(1f);
        Assert.True(sources[0].isPlaying && !sources[1].isPlaying);
        Assert.Equal(1f, sources[0].volume);

        // so does the switch off and on: the theme comes back
        UI.SelectLocation(0);
        // Switching sound off and straight back on within one frame still brings the theme back at
        // full volume.
        AudioHandler.instance.ChangeSound();
        AudioHandler.instance.ChangeSound();
        EngineLoop.Run(1.5f);
        Assert.True(sources[0].isPlaying);
        Assert.Equal(("themeMusic", 1f), (sources[0].clip.name, sources[0].volume));

        // A third toggle leaves sound off, and both sources stop.
        AudioHandler.instance.ChangeSound();
        Assert.False(sources[0].isPlaying || sources[1].isPlaying);
    }

    [Fact]
    public void AnEightTileChainReportsItsAchievementOnce()
    {
        UI.SelectLocation(0);
        PaintedChain(8);
        // A second eight-tile chain still leaves the report count at 1.
        PaintedChain(8);
        Assert.Equal(1, Reports("CgkIgNvtg68QEAIQGg"));

        Prefs.achievements[42] = false;
        Prefs.LoadData();
        // LoadData restores the flag to true, so the achievement was written to the save.
        Assert.True(Prefs.achievements[42]);
    }

    [Fact]
    public void TheAdFlagAfterABattleWithoutRewardGrantsItsItem()
    {
        UI.SelectLocation(0);
        LoseBattle();
        // A loss without a reward shows the ad flag.
        Assert.True(UI.adFlag.activeSelf);

        UI.adFlag.GetComponent<Button>().onClick.Invoke();
        Assert.False(UI.adFlag.activeSelf);
        // Clicking it hides the flag and grants exactly one item.
        Assert.Equal(1, Held());

        Prefs.actions = new int[4];
        Prefs.weaponLevel = Prefs.shieldLevel = 0;
        Prefs.LoadData();
        // The zeroed values are undone by the load, so the grant was saved.
        Assert.Equal(1, Held());
    }

    /// <summary>
    /// Spell counts and both gear levels are summed, so any single grant adds 1 whatever its kind.
    /// </summary>
    private static int Held() => Prefs.actions.Sum() + Prefs.weaponLevel + Prefs.shieldLevel;
}
