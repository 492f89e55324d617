// The host in the engine's place: loads the scene, turns typed commands into the taps, drags,
// swipes and clicks that Unity would deliver, runs frames in game time and prints what the screen
// shows. The game's own logic stays in src/.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Index i is read as actionButtons[i], so this order must match the order in which Scene.Load
    /// creates the buttons from E_PlayerActions 0 to 3.
    /// </summary>
    private static readonly string[] spells = { "heal", "shuffle", "summon", "annihilate" };
    private const string usage = "commands: go N, next, chain X,Y X,Y ..., swipe DX, spell heal|shuffle|summon|annihilate, ad, music, fx, wait S, quit";

    public static void Main(string[] args)
    {
        // A seed makes tile and reward draws repeat from run to run; a non-numeric argument throws
        // here, outside the loop's catch.
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));
        Scene.Load();
        Print();

        string line;
        // Ends on end of input (ReadLine gives null) or on "quit"; every other line, blank ones
        // included, is echoed and run.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line.Trim());
            try
            {
                // RemoveEmptyEntries turns a blank line into an empty array, whose FirstOrDefault
                // is null and falls to the default case.
                Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
            {
                // Reached for malformed arguments: "go" alone throws IndexOutOfRangeException at
                // words[1], and "spell foo" gives IndexOf -1, so actionButtons[-1] throws
                // ArgumentOutOfRangeException. Other exceptions still end the program.
                Console.WriteLine(usage);
            }
            // Runs even after a usage error, so every command is followed by frames and a fresh
            // screen.
            Settle();
            Print();
        }
    }

    private static GameBoardManager Board => GameBoardManager.instance;
    private static GameUIManager UI => GameUIManager.Instance;

    // the board, the swipe area and the action buttons show while a battle runs
    private static bool InBattle => !Board.gameEnded && Board.gameObject.GetComponentsInChildren<BoardTile>().Length > 0;

    private static void Execute(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case "go":
                // A hidden or locked location is only logged by SelectLocation, and no battle
                // starts.
                UI.SelectLocation(int.Parse(words[1]));
                break;
            case "next":
                // the continue button shows once a battle has ended
                if (Board.gameEnded)
                    UI.NextEnemy();
                else
                    Console.WriteLine("no battle has ended");
                break;
            case "chain":
                // Each X,Y pair is looked up separately; a pair with no tile gives null, which
                // Chain rejects as a whole.
                if (InBattle)
                    Chain(words.Skip(1).Select(FindTile).ToArray());
                break;
            case "swipe":
                if (InBattle)
                    Swipe(float.Parse(words[1]));
                break;
            case "spell":
                // The button is fetched before the battle check, so an unknown spell name throws
                // even outside a battle.
                Button button = UI.gamePanel.actionButtons[Array.IndexOf(spells, words[1])];
                if (InBattle && button.interactable)
                    button.onClick.Invoke();
                else
                    Console.WriteLine("that spell can't be cast now");
                break;
            case "ad":
                if (UI.adFlag.activeSelf)
                    UI.adFlag.GetComponent<Button>().onClick.Invoke();
                else
                    Console.WriteLine("no ad is offered");
                break;
            case "music":
                AudioHandler.instance.ChangeSound();
                break;
            case "fx":
                AudioHandler.instance.ChangeFX();
                break;
            case "wait":
                // EngineLoop.Run rounds up to whole 1/60 s frames: "wait 1" runs 60 frames.
                EngineLoop.Run(float.Parse(words[1]));
                break;
            default:
                Console.WriteLine(usage);
                break;
        }
    }

    private static BoardTile FindTile(string xy)
    {
        // "3,4" gives [3, 4]; "3" gives one element, so c[1] throws IndexOutOfRangeException,
        // which Main answers with the usage text.
        int[] c = xy.Split(',').Select(int.Parse).ToArray();
        return Board.gameObject.GetComponentsInChildren<BoardTile>().FirstOrDefault(tile => tile.X == c[0] && tile.Y == c[1]);
    }

    // press on the first tile, drag over the others, release
    private static void Chain(BoardTile[] tiles)
    {
        // Nothing is pressed if any coordinate missed, so a partly typed chain never reaches the
        // board.
        if (tiles.Length == 0 || tiles.Contains(null))
        {
            Console.WriteLine("no tile there");
            return;
        }
        // The flag is set before the first Step so Update sees GetMouseButtonDown in that frame;
        // the Step clears it again.
        Input.PressMouse();
        tiles[0].gameObject.SendMessage("OnMouseDown");
        EngineLoop.Step();
        foreach (BoardTile tile in tiles.Skip(1))
        {
            // A tile deactivated during the drag gets no OnMouseEnter, but the frame still runs.
            if (tile.gameObject.activeInHierarchy)
                tile.gameObject.SendMessage("OnMouseEnter");
            EngineLoop.Step();
        }
        // The release is seen by Update only in the following Step, which ends the chain.
        Input.ReleaseMouse();
        EngineLoop.Step();
    }

    private static void Swipe(float dx)
    {
        // Starts at the screen centre, (540, 960) at 1080 by 1920, so "swipe -300" ends at (240,
        // 960).
        Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Scene.swipeDetector.OnPointerDown(new PointerEventData { position = from });
        EngineLoop.Step();
        // No frame is stepped after the release; Settle in Main runs the frames that follow.
        Scene.swipeDetector.OnPointerUp(new PointerEventData { position = new Vector2(from.x + dx, from.y) });
    }

    // frames until the board's animations are done, then time for the reward screens to open
    private static void Settle()
    {
        // One frame first, so animations that the command just started have set their flags before
        // the loop checks them.
        EngineLoop.Step();
        // At most 3600 frames, which is 60 s of game time at 1/60 s a frame.
        for (int i = 0; i < 3600 && (Board.AnimRunning || Board.RotateAnimRunning || Board.Locked); i++)
            EngineLoop.Step();
        // 90 more frames.
        EngineLoop.Run(1.5f);
    }

    private static void Print()
    {
        Console.WriteLine("----");
        // The enemy's first child holds its name; the name stays empty until a battle has set a
        // creature, so no stats are printed before that.
        string enemyName = Board.enemy.transform.GetChild(0).GetComponent<Text>().text;
        if (enemyName.Length > 0)
        {
            // Child 2 of a health bar is its text, and the player's child 1 is its health bar,
            // after the name at child 0.
            Console.WriteLine("enemy: " + enemyName + "  " + Board.enemy.health.transform.GetChild(2).GetComponent<Text>().text);
            Console.WriteLine("you: " + Board.player.transform.GetChild(1).GetChild(2).GetComponent<Text>().text);
            Console.WriteLine("score: " + UI.gamePanel.scoreText.text);
        }
        if (InBattle)
        {
            // Lists the spells whose buttons are interactable, or "none" when no button is.
            Console.WriteLine("spells: " + string.Join(" ", spells.Where((spell, i) => UI.gamePanel.actionButtons[i].interactable).DefaultIfEmpty("none")));
            PrintBoard();
            if (Scene.swipeDetector.swipeAnimCG.alpha > 0f)
                Console.WriteLine("(swipe left or right to turn the board)");
        }

        // The reward screens are detected by the scale of their light beams, which is 0 while a
        // screen is hidden.
        if (UI.upgradeReward.lightBeamsRT.localScale.x > 0f)
            Console.WriteLine("reward: " + UI.upgradeReward.itemImage.sprite.name + " " + UI.upgradeReward.dmgBonusText.text);
        if (UI.spellReward.rewardRT.localScale.x > 0f)
            Console.WriteLine("reward: " + UI.spellReward.itemName.text);
        if (UI.resultText.text.Length > 0)
            Console.WriteLine(UI.resultText.text);
        if (UI.adFlag.activeSelf)
            Console.WriteLine("ad flag: watch a video for a reward (ad)");
    }

    // the board turned by its z angle, so the bottom row is where tiles fall
    private static void PrintBoard()
    {
        int n = BoardTile.BOARD_SIZE;
        // Quarter turns of the board: z of 90 gives 1, and 359.9 rounds to 4, which % 4 turns into
        // 0.
        int k = (int)Math.Round(Board.transform.eulerAngles.z / 90f) % 4;
        BoardTile[] tiles = Board.gameObject.GetComponentsInChildren<BoardTile>();
        // screen column c and row r (from the bottom) to the tile's X,Y
        Func<int, int, (int x, int y)> cell = (c, r) => k == 0 ? (c, r) : k == 1 ? (r, n - 1 - c) : k == 2 ? (n - 1 - c, n - 1 - r) : (n - 1 - r, c);
        // For even k the screen columns follow X; for odd k they follow Y, so the header swaps its
        // labels.
        bool upright = k % 2 == 0;

        // Column labels are taken from the bottom row, whose tiles the mapping puts under each
        // screen column.
        Console.WriteLine((upright ? "y\\x " : "x\\y ") + string.Join(" ", Enumerable.Range(0, n).Select(c => upright ? cell(c, 0).x : cell(c, 0).y)));
        // Rows print from the top down, so the bottom row, where tiles fall, comes last.
        for (int r = n - 1; r >= 0; r--)
            Console.WriteLine("  " + (upright ? cell(0, r).y : cell(0, r).x) + " " + string.Join(" ", Enumerable.Range(0, n).Select(c => Letter(tiles.FirstOrDefault(tile => (tile.X, tile.Y) == cell(c, r))))));
    }

    // a letter per playable colour, # blocking, * universal, . empty
    private static char Letter(BoardTile tile)
    {
        if (tile == null)
            return '.';
        // The index follows Scene's colour list: 0 black, 1 white, then red, green, blue, yellow,
        // magenta; for example, i = 4 (blue) gives "RGBYP"[2], 'B'.
        int i = Board.possibleColors.IndexOf(tile.Color);
        return i == 0 ? '#' : i == 1 ? '*' : "RGBYP"[i - 2];
    }
}
