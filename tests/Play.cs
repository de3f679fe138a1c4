using System;
using System.IO;
using Ralvelia;
using UnityEngine;
using Xunit;

// The games share Unity's static state (objects, input, time, saves), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started the way host/ starts it, in its own save folder, with what the stand-ins print
/// captured.
/// </summary>
public sealed class Play : IDisposable
{
    public GameHost host;
    public RGame game;
    public readonly string save_dir;
    readonly StringWriter printed = new StringWriter();
    readonly TextWriter console;

    public Play(string save_dir = null, Action<RGame> before_menu = null)
    {
        this.save_dir = save_dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        console = Console.Out;
        UnityEngine.Random.InitState(1);
        Console.SetOut(printed);
        host = new GameHost(this.save_dir);
        game = host.game;
        before_menu?.Invoke(game);
        host.Frames(70);
    }

    public string Printed => printed.ToString();

    /// <summary>
    /// Quits the program and starts it again on the same save folder.
    /// </summary>
    public void Restart(Action<RGame> before_menu = null)
    {
        host.Quit();
        host = new GameHost(save_dir);
        game = host.game;
        before_menu?.Invoke(game);
        host.Frames(70);
    }

    public void Frames(int n) => host.Frames(n);

    /// <summary>
    /// A finger down for a few frames and lifted, then the frame that takes the release.
    /// </summary>
    public void Tap(float x, float y, int settle = 40)
    {
        host.Touch(x, y);
        host.Frames(3);
        host.Release();
        host.Frames(1 + settle);
    }

    public static float CellX(int col) => (col - 3.5f) * 65f;
    public static float CellY(int row) => (7.5f - row) * 65f;

    /// <summary>
    /// Touches the cell, slides the finger cols cells sideways a cell at a time, and lets go.
    /// </summary>
    public void Slide(int col, int row, int cols, int settle = 120)
    {
        host.Touch(CellX(col), CellY(row));
        host.Frames(3);
        for (int i = 1; i <= Math.Abs(cols); i++)
        {
            host.Move(CellX(col) + Math.Sign(cols) * i * 65f, CellY(row));
            host.Frames(3);
        }
        host.Release();
        host.Frames(settle);
    }

    /// <summary>
    /// Slides the highest block that can move one cell, as a player picking any free block.
    /// </summary>
    public void SlideAny(int settle = 200)
    {
        Block b = null;
        foreach (Block c in game.grid.blocks)
        {
            if (c.alive && game.grid.CanBlockMove(c) && (b == null || c.row > b.row)) b = c;
        }
        Slide(b.col, b.row, game.grid.CanMoveLR(b, 1) ? 1 : -1, settle);
    }

    public void StartClassic()
    {
        Tap(0f, -40f, 90);
    }

    /// <summary>
    /// Empties the grid and lays blocks out through Grid's own AddNewBlock, as a tutorial layout
    /// does; col and row are the block's anchor cell.
    /// </summary>
    public void SetGrid(params (int col, int row, ShapeType shape, BlockColor color, BlockType type)[] blocks)
    {
        Grid g = game.grid;
        g.InitGrid();
        foreach (var b in blocks) g.AddNewBlock(b.col, b.row, b.shape, b.color, b.type);
        g.UpdateCellStates();
        g.UpdateMoveStates();
        g.state = GridState.READY;
    }

    /// <summary>
    /// Runs frames until the grid waits for the player again.
    /// </summary>
    public void Settle()
    {
        for (int i = 0; i < 600 && game.grid.state != GridState.READY; i++) host.Frames(1);
    }

    /// <summary>
    /// A block of the given score whose last slide leaves a block resting in the top row: a
    /// tower in the last column reaches row 14 with a block on top, and a 2x1 waits at the bottom.
    /// </summary>
    public void EndGame(int score)
    {
        SetGrid((0, 0, ShapeType._2x1, BlockColor.BLUE, BlockType.NORMAL),
            (7, 1, ShapeType._1x3, BlockColor.RED, BlockType.NORMAL), (7, 4, ShapeType._1x3, BlockColor.BLUE, BlockType.NORMAL),
            (7, 7, ShapeType._1x3, BlockColor.RED, BlockType.NORMAL), (7, 10, ShapeType._1x3, BlockColor.BLUE, BlockType.NORMAL),
            (7, 13, ShapeType._1x3, BlockColor.RED, BlockType.NORMAL), (7, 15, ShapeType._1x1, BlockColor.BLUE, BlockType.NORMAL));
        game.game_score = score;
        Slide(0, 0, 1, 200);
    }

    public bool HasUI(UIElementType type) => game.ui_front.TypeExists(type);

    public char[,] Grid => GameHost.GridChars(game.grid);

    public string Row(int row)
    {
        char[,] cells = Grid;
        string s = string.Empty;
        for (int col = 0; col < Ralvelia.Grid.COLS; col++) s += cells[col, row];
        return s;
    }

    public bool HasPopup(string text) => Array.Exists(game.ui_front.ui_element, e => e.alive && (e.display_string == text || e.display_string2 == text));

    public void Dispose()
    {
        host.Quit();
        Console.SetOut(console);
        try { Directory.Delete(save_dir, true); } catch (IOException) { }
    }
}
