// The engine's part of loading the game's scene: builds the objects that the scene would hold under
// an inactive root, wires their inspector fields, then activates it and runs its first frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    // the swipe area, which the host sends pointer events to
    public static SwipeDetector swipeDetector;

    public static void Load()
    {
        // prefabs live under an inactive holder, as assets outside the scene
        Transform assets = Inactive("assets");
        // Everything is built under an inactive root, so no Awake runs until all fields are wired;
        // activating the root below wakes the whole scene at once.
        Transform root = Inactive("scene");

        // Wake goes through children in the order they were added, so these first objects get
        // Awake before the ones created after them.
        Node("preferences", root).AddComponent<PlayerPreferences>();

        DBHandler db = Node("databases", root).AddComponent<DBHandler>();
        // Resources.Load gives null when the JSON file is absent, leaving the field unset.
        db.itemDB = Resources.Load<ItemDatabase>("ItemDB");
        db.enemyDB = Resources.Load<EnemyCreatureDatabase>("EnemyDB");
        db.locationDB = Resources.Load<LocationDatabase>("LocationDB");

        GameObject audio = Node("audio", root);
        // The sources are added to the same object before the handler, so they already exist when
        // the handler wakes.
        for (int i = 0; i < 6; i++)
            audio.AddComponent<AudioSource>();
        AudioHandler audioHandler = audio.AddComponent<AudioHandler>();
        // Every public AudioClip field gets a one-sample clip named after the field, and every
        // List<AudioClip> field a one-clip list, so each [audio] line names the field it was
        // played from.
        foreach (FieldInfo field in typeof(AudioHandler).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            AudioClip clip = AudioClip.Create(field.Name, 1, 1, 44100, false);
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(audioHandler, clip);
            else if (field.FieldType == typeof(List<AudioClip>))
                field.SetValue(audioHandler, new List<AudioClip> { clip });
        }

        Node("achievements", root).AddComponent<AchievementHandler>();
        Node("ads", root).AddComponent<AdHandler>();

        Player player = Node("player", root).AddComponent<Player>();
        // The name comes first, making the health bar child 1, which Program.Print reads as
        // GetChild(1).GetChild(2).
        Node("name", player.transform).AddComponent<Text>();
        HealthBar(player.transform, E_PlayerType.Player);
        player.bloodSplatter = Node("splatter", player.transform).AddComponent<BloodSplatterSmall>();
        player.bloodSplatter.splatter = Splatter(player.bloodSplatter.gameObject);

        Enemy enemy = Node("enemy", root).AddComponent<Enemy>();
        // Name at child 0, image at child 1 and health bar at child 2; Print reads the enemy's
        // name from child 0.
        Node("name", enemy.transform).AddComponent<Text>();
        Node("image", enemy.transform).AddComponent<Image>();
        enemy.health = HealthBar(enemy.transform, E_PlayerType.Enemy);
        enemy.dmgTextRT = Node("damage", enemy.transform).AddComponent<Text>().GetComponent<RectTransform>();
        // The splatter fades a CanvasGroup on its own child node, while the BloodSplatterEnemy
        // component sits on the enemy object itself.
        enemy.gameObject.AddComponent<BloodSplatterEnemy>().splatter = Splatter(Node("splatter", enemy.transform));

        GameBoardManager board = Node("board", root).AddComponent<GameBoardManager>();
        // The prefab itself is active and only its holder is not, so it never wakes or updates,
        // yet Instantiate's clones copy its active state and come out active.
        board.tilePrefab = Tile(assets);
        board.bottomBorder = Node("bottom border", board.transform).transform;
        board.leftBorder = Node("left border", board.transform).transform;
        board.rightBorder = Node("right border", board.transform).transform;
        board.topBorder = Node("top border", board.transform).transform;
        board.dirtyTiles = Node("dirty tiles", root);
        // blocking, universal, then the playable colours
        board.possibleColors = new List<Color> { Color.black, Color.white, Color.red, new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f), new Color(1f, 0f, 1f) };
        board.player = player;
        board.enemy = enemy;

        swipeDetector = Node("swipe area", root).AddComponent<SwipeDetector>();
        swipeDetector.swipeAnimCG = Node("swipe hint", swipeDetector.transform).AddComponent<CanvasGroup>();
        // Hidden at first; Print shows the swipe hint only while this alpha is above 0.
        swipeDetector.swipeAnimCG.alpha = 0f;
        swipeDetector.leftArrow = Node("left arrow", swipeDetector.swipeAnimCG.transform).GetComponent<RectTransform>();
        swipeDetector.rightArrow = Node("right arrow", swipeDetector.swipeAnimCG.transform).GetComponent<RectTransform>();

        MainGamePanel panel = Node("game panel", root).AddComponent<MainGamePanel>();
        panel.scoreText = Node("score", panel.transform).AddComponent<Text>();
        panel.actionButtons = new List<Button>();
        for (int i = 0; i < 4; i++)
        {
            // A copy for each iteration: a for loop shares one i, so capturing i directly would
            // make every button cast the spell for i's final value, 4.
            int action = i;
            // Each button is named after its E_PlayerActions value, and its list position matches
            // Program's spell order.
            Button button = Node(((E_PlayerActions)i).ToString(), panel.transform).AddComponent<Button>();
            button.onClick.AddListener(() => panel.CastSpell(action));
            panel.actionButtons.Add(button);
        }

        UpgradeController upgrade = Node("upgrade reward", root).AddComponent<UpgradeController>();
        upgrade.itemImage = Node("item", upgrade.transform).AddComponent<Image>();
        upgrade.dmgBonusText = Node("bonus", upgrade.transform).AddComponent<Text>();
        // Print tests this node's scale to tell whether the upgrade screen is showing.
        upgrade.lightBeamsRT = Node("light beams", upgrade.transform).GetComponent<RectTransform>();

        SpellRewardController spell = Node("spell reward", root).AddComponent<SpellRewardController>();
        spell.rewardRT = Node("reward", spell.transform).GetComponent<RectTransform>();
        spell.itemImage = Node("item", spell.rewardRT).AddComponent<Image>();
        spell.itemName = Node("name", spell.rewardRT).AddComponent<Text>();
        // The field name is used as the controller declares it.
        spell.shuhuffleSprite = Resources.Load<Sprite>("Spells/shuffle");
        spell.summonSprite = Resources.Load<Sprite>("Spells/summon");
        spell.annihilateSprite = Resources.Load<Sprite>("Spells/annihilate");
        spell.healSprite = Resources.Load<Sprite>("Spells/potion");
        spell.lightBeamsRT = Node("light beams", spell.transform).GetComponent<RectTransform>();

        GameUIManager ui = Node("ui", root).AddComponent<GameUIManager>();
        ui.gamePanel = panel;
        ui.upgradeReward = upgrade;
        ui.spellReward = spell;
        ui.adFlag = Node("ad flag", root);
        // The flag is a button whose click calls AdFlagClicked; it starts hidden until SomeoneWon
        // offers an ad.
        ui.adFlag.AddComponent<Button>().onClick.AddListener(ui.AdFlagClicked);
        ui.adFlag.SetActive(false);
        ui.resultText = Node("result", root).AddComponent<Text>();

        // Activation runs Awake for every component in the tree, and the Step then runs each Start
        // and the first Update.
        root.gameObject.SetActive(true);
        EngineLoop.Step();
    }

    private static Transform Inactive(string name)
    {
        // A root with no parent, inactive, so nothing under it wakes yet.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go.transform;
    }

    private static GameObject Node(string name, Transform parent)
    {
        // A RectTransform is requested so that GetComponent<RectTransform> on these nodes finds
        // one.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go;
    }

    // children: 0 background, 1 fill bar, 2 text
    private static HealthBarManager HealthBar(Transform parent, E_PlayerType type)
    {
        GameObject bar = Node("health", parent);
        Node("background", bar.transform).AddComponent<Image>();
        Node("fill", bar.transform).AddComponent<Image>();
        Node("text", bar.transform).AddComponent<Text>();
        HealthBarManager health = bar.AddComponent<HealthBarManager>();
        // The type is a private field, set through reflection while the bar is still inactive, so
        // it is in place before the bar's Awake.
        typeof(HealthBarManager).GetField("healthbarType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(health, type);
        return health;
    }

    private static CanvasGroup Splatter(GameObject go)
    {
        CanvasGroup splatter = go.AddComponent<CanvasGroup>();
        // Starts invisible; a hit's fade sets it to 1 and brings it back to 0.
        splatter.alpha = 0f;
        return splatter;
    }

    private static BoardTile Tile(Transform assets)
    {
        // Made with a plain Transform, unlike the scene nodes, and placed under the inactive asset
        // holder.
        GameObject tile = new GameObject("tile");
        tile.transform.SetParent(assets);
        Node("sprite", tile.transform).AddComponent<SpriteRenderer>();
        tile.AddComponent<Rigidbody2D>();
        BoardTile boardTile = tile.AddComponent<BoardTile>();
        boardTile.defaultTile = Resources.Load<Sprite>("Tiles/tile");
        boardTile.goldTile = Resources.Load<Sprite>("Tiles/tile_gold");
        boardTile.blackTile = Resources.Load<Sprite>("Tiles/tile_black");
        return boardTile;
    }
}
