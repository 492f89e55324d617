/*
 * Base for the xUnit game tests. Each case gets a reset engine loop, a fresh temporary save
 * folder, Random seeded with 7, console output captured in a buffer and a loaded scene, and
 * Dispose undoes the console and folder changes. Helpers act as input would, sending mouse or
 * pointer events and stepping the loop between them. Reports and Played then search the captured
 * text. Parallel runs are off because the console and the static singletons are shared.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each case starts from a fresh engine, save folder, seed and scene, and plays through the calls
/// that the example's commands make.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// A new Guid per case keeps save folders apart, and Dispose removes the folder with everything
    /// in it.
    /// </summary>
    private readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

    protected GameTest()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = saveFolder;
        UnityEngine.Random.InitState(7);
        // This is set before Scene.Load, so anything printed while loading is captured too.
        Console.SetOut(output);
        Scene.Load();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(saveFolder, true);
    }

    protected static PlayerPreferences Prefs => PlayerPreferences.pp;
    protected static GameBoardManager Board => GameBoardManager.instance;
    protected static GameUIManager UI => GameUIManager.Instance;
    protected static BoardTile[] Tiles => Board.gameObject.GetComponentsInChildren<BoardTile>();
    protected static Color Playable(int i) => Board.possibleColors[i + 2];
    protected static BoardTile Tile(int x, int y) => Tiles.Single(tile => tile.X == x && tile.Y == y);

    /// <summary>
    /// The trailing space keeps an ID from also counting a longer ID that begins with it, so "a1"
    /// does not match "a10".
    /// </summary>
    protected int Reports(string achievementID) => Regex.Matches(output.ToString(), Regex.Escape("[achievement] " + achievementID + " ")).Count;
    /// <summary>
    /// The newline makes only a whole line with exactly this clip name count.
    /// </summary>
    protected bool Played(string clip) => output.ToString().Contains("[audio] " + clip + Environment.NewLine);

    // no two neighbours share a colour
    protected static void PaintApart()
    {
        foreach (BoardTile tile in Tiles)
            tile.ChangeColor(Playable((tile.X + 2 * tile.Y) % 4));
    }

    protected static void Paint(Color color, params (int x, int y)[] cells)
    {
        foreach ((int x, int y) in cells)
            Tile(x, y).ChangeColor(color);
    }

    // press on the first tile, drag over the others, release
    protected static void Chain(params (int x, int y)[] cells)
    {
        BoardTile[] tiles = cells.Select(cell => Tile(cell.x, cell.y)).ToArray();
        // The mouse is held before the first tile hears OnMouseDown, and each message gets its own
        // Step so it is handled before the next one.
        Input.PressMouse();
        tiles[0].gameObject.SendMessage("OnMouseDown");
        EngineLoop.Step();
        foreach (BoardTile tile in tiles.Skip(1))
        {
            tile.gameObject.SendMessage("OnMouseEnter");
            EngineLoop.Step();
        }
        Input.ReleaseMouse();
        EngineLoop.Step();
    }

    // a chain of one colour along the bottom rows
    protected static void PaintedChain(int length)
    {
        (int x, int y)[] path = { (0, 0), (1, 0), (2, 0), (3, 0), (4, 0), (4, 1), (3, 1), (2, 1), (1, 1), (0, 1) };
        // The rest of the board is painted apart first, so only the painted path can chain. A
        // length over 10 uses all ten cells, and a length of 0 makes tiles[0] in Chain throw.
        PaintApart();
        Paint(Playable(0), path.Take(length).ToArray());
        Chain(path.Take(length).ToArray());
        Settle();
    }

    // single tiles until the player is dead
    protected static void LoseBattle()
    {
        while (!Board.gameEnded)
            Chain((Tiles[0].X, Tiles[0].Y));
    }

    protected static void Settle() => EngineLoop.Run(3f);

    protected static void Swipe(float dx)
    {
        Scene.swipeDetector.OnPointerDown(new PointerEventData { position = new Vector2(500f, 900f) });
        EngineLoop.Step();
        Scene.swipeDetector.OnPointerUp(new PointerEventData { position = new Vector2(500f + dx, 900f) });
        EngineLoop.Run(2f);
    }

    /// <summary>
    /// This indexes the buttons by the enum's integer value, so actionButtons must follow
    /// E_PlayerActions order.
    /// </summary>
    protected static void Click(E_PlayerActions action) => UI.gamePanel.actionButtons[(int)action].onClick.Invoke();
}
