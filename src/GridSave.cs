/*
 * Stores a snapshot of an 8-column by 16-row block grid along with counters, score and difficulty.
 * The constructor fills every cell with a Block given its column and row, so no entry of blocks is
 * null afterwards.
 */
using UnityEngine;

namespace Ralvelia
{
public class GridSave
{
    public Block[,] blocks = new Block[COLS, ROWS];
    public const int COLS = 8;
    public const int ROWS = 16;
    public int breaker_count;
    public BlockColor[] breaker_colors = new BlockColor[5];
    public int buster_count;
    public int locked_count;

    /// <summary>
    /// Starts at -1 rather than 0, as prev_drop_idx does.
    /// </summary>
    public int gray_count = -1;

    public int buster_countdown;
    public int locked_row_countdown;

    public int total_blocks_destroyed;
    public int drop_destroy_streak;

    public int game_score;
    public int difficulty;
    public int prev_drop_idx = -1;

    public bool is_valid;

    public GridSave()
    {
        for (int col = 0; col < COLS; col++)
            for (int row = 0; row < ROWS; row++)
                blocks[col, row] = new Block(null, col, row);
    }
}
}
