/*
 * Checks the grid's rules on hand-built layouts. Each test starts a classic game with the tutorial
 * marked done, lays out a board through Play.SetGrid, then moves blocks either straight through
 * Grid or with a finger slide. It then reads back rows, block shapes, counters and score. A slide
 * runs enough frames for the drop, any clears and the refill to finish. The last test saves the
 * grid, restarts on the same save folder and compares everything it set.
 */
using System;
using System.Linq;
using Ralvelia;
using UnityEngine;
using Xunit;

public class GridRulesTests
{
    const BlockColor B = BlockColor.BLUE;
    const BlockColor R = BlockColor.RED;
    const BlockType N = BlockType.NORMAL;

    static Play Game()
    {
        Play p = new Play(before_menu: g => g.tutorial_state = TutorialState.DONE);
        p.StartClassic();
        return p;
    }

    // Blocks below the two spawn rows, where new blocks arrive after every drop.
    static Block[] Settled(Play p) => p.game.grid.blocks.Cast<Block>().Where(b => b.alive && b.row < Grid.ROWS - 2).ToArray();

    [Fact]
    public void MovesGoOnlyIntoFreeCellsAndLockedBlocksStay()
    {
        using (Play p = Game())
        {
            Grid g = p.game.grid;
            // A 2x1 spans its anchor and the cell to its right. So the blue 2x1 anchored at column
            // 2 fills columns 2-3, and the red 2x1 at 0-1 blocks it on the left.
            p.SetGrid((0, 0, ShapeType._2x1, R, N), (2, 0, ShapeType._2x1, B, N), (5, 0, ShapeType._1x1, R, N),
                (3, 2, ShapeType._2x1, B, BlockType.LOCKED), (7, 4, ShapeType._1x1, R, N),
                (3, 6, ShapeType._L4_TR, B, N), (4, 7, ShapeType._1x1, R, N));
            // Called once the layout is in place, and again after the move below, before each set
            // of movement checks.
            g.UpdatePrevCells();
            Assert.False(g.CanMoveLR(g.blocks[2, 0], -1));
            Assert.True(g.MaybeMoveBlock(g.blocks[2, 0], 1));
            Assert.True(g.blocks[3, 0].alive && !g.blocks[2, 0].alive);
            g.UpdatePrevCells();
            // The moved block now fills columns 3-4, and the red 1x1 at column 5 stops it going
            // right.
            Assert.False(g.CanMoveLR(g.blocks[3, 0], 1));
            Assert.False(g.CanBlockMove(g.blocks[3, 2]));
            Assert.False(g.CanMoveLR(g.blocks[7, 4], 1));
            Assert.True(g.CanMoveLR(g.blocks[7, 4], -1));
            // The L's upper cell is the one that meets the block on its right.
            Assert.False(g.CanMoveLR(g.blocks[3, 6], 1));
            Assert.True(g.CanMoveLR(g.blocks[3, 6], -1));
        }
    }

    [Fact]
    public void FullRowsClearAndScoreByBlocksLocksAndStreak()
    {
        using (Play p = Game())
        {
            // A 3x1's anchor is its middle cell. The locked one at column 1 spans columns 0-2 and
            // the red one at 4 spans 3-5, leaving columns 6-7 open in rows 0 and 1. The blue 2x1,
            // slid six cells to 6-7, falls into row 0 and completes it.
            p.SetGrid((1, 0, ShapeType._3x1, B, BlockType.LOCKED), (4, 0, ShapeType._3x1, R, N),
                (1, 1, ShapeType._3x1, R, N), (4, 1, ShapeType._3x1, B, N),
                (0, 2, ShapeType._2x1, B, N), (0, 3, ShapeType._2x1, R, N));
            int buster_countdown = p.game.grid.buster_countdown;
            p.Slide(0, 2, 6);
            // Eight blocks in one row, two more for the lock in it.
            Assert.Equal(10, p.game.game_score);
            // The clearing drop takes exactly one off the countdown.
            Assert.Equal(buster_countdown - 1, p.game.grid.buster_countdown);
            Assert.Equal("rrrbbb..", p.Row(0));

            // The red 2x1 has fallen from row 3 to row 1, and it now completes row 0 the same way.
            p.Slide(0, 1, 6);
            // The second clearing drop in a row adds (2-1)*4.
            Assert.Equal(10 + 8 + 4, p.game.game_score);
            Assert.Equal(2, p.game.grid.drop_destroy_streak);

            // All three cases fit n + (streak-1)*n/2: 16 blocks at streak 2 give 16 + 8 = 24, and
            // 20 at streak 3 give 20 + 20 = 40.
            Assert.Equal(8, p.game.grid.CalculateScore(8, 1));
            Assert.Equal(24, p.game.grid.CalculateScore(16, 2));
            Assert.Equal(40, p.game.grid.CalculateScore(20, 3));
        }
    }

    [Fact]
    public void AOneColourRowQueuesABreakerOfItsColour()
    {
        using (Play p = Game())
        {
            // Row 0 ends up as eight blue cells: columns 0-2, columns 3-5, and the 2x1 that slides
            // to 6-7.
            p.SetGrid((1, 0, ShapeType._3x1, B, N), (4, 0, ShapeType._3x1, B, N), (0, 1, ShapeType._2x1, B, N));
            p.Slide(0, 1, 6);
            // 16 is twice the 8 that a mixed eight-cell row scores in the test above.
            Assert.Equal(16, p.game.game_score);
            Assert.Equal(1, p.game.achievements.achieve_value[(int)AchieveType.COLOR_ROWS]);
            Block breaker = p.game.grid.blocks.Cast<Block>().Single(b => b.alive && b.type == BlockType.BREAKER);
            Assert.Equal(B, breaker.color);
            // The breaker is already on the grid once the drop settles, so the count of queued
            // breakers is back to zero.
            Assert.Equal(0, p.game.grid.breaker_count);
        }
    }

    [Fact]
    public void ABreakerInAClearedRowShattersEveryBlockOfItsColour()
    {
        using (Play p = Game())
        {
            p.SetGrid((1, 0, ShapeType._3x1, R, N), (3, 0, ShapeType._1x1, B, BlockType.BREAKER), (4, 0, ShapeType._2x1, R, N),
                (0, 1, ShapeType._2x1, B, N), (3, 1, ShapeType._3x1, B, N), (0, 5, ShapeType._2x1, R, N));
            p.Slide(0, 5, 6);
            Assert.All(Settled(p).Where(b => b.color == B), b => Assert.Equal(ShapeType._1x1, b.shape_type));
            // Five is the cell count of the blue 2x1 and 3x1 in row 1, so each of their cells is
            // now a 1x1 of its own; the breaker went with its cleared row 0.
            Assert.Equal(5, Settled(p).Count(b => b.color == B));
        }
    }

    [Fact]
    public void ABusterClearsTheRowsAroundItsOwn()
    {
        using (Play p = Game())
        {
            // The 1x3 buster is anchored on its middle cell, so it stands in column 0 over rows
            // 1-3. The red 2x1 slid from columns 2-3 to 6-7 lands in row 1 and fills it.
            p.SetGrid((0, 0, ShapeType._2x1, B, N), (3, 0, ShapeType._3x1, R, N), (6, 0, ShapeType._2x1, B, N),
                (0, 2, ShapeType._1x3, R, BlockType.BUSTER), (2, 1, ShapeType._3x1, B, N), (4, 1, ShapeType._2x1, R, N),
                (1, 2, ShapeType._1x1, B, N), (1, 3, ShapeType._1x1, B, N), (1, 4, ShapeType._1x1, R, N),
                (2, 2, ShapeType._2x1, R, N));
            p.Slide(2, 2, 4);
            Assert.DoesNotContain(Settled(p), b => b.type == BlockType.BUSTER);
            Assert.Equal("bbrrr.bb", p.Row(0));
            // Only the red 1x1 from row 4 is left above row 0, so the blue 1x1s in rows 2 and 3
            // went with the clear.
            Assert.Equal(".r......", p.Row(1));
        }
    }

    [Fact]
    public void AGrayBlockShattersWhatItLandsOn()
    {
        using (Play p = Game())
        {
            // The gray 2x2 covers columns 3-4 and falls onto the blue 3x1, which spans columns
            // 3-5.
            p.SetGrid((0, 0, ShapeType._2x1, R, N), (4, 0, ShapeType._3x1, B, N), (3, 6, ShapeType._2x2, BlockColor.NONE, BlockType.GRAY));
            p.Slide(0, 0, 1);
            Assert.Equal(".rrbbb..", p.Row(0));
            // All three cells are now 1x1, including column 5, which the gray never covered.
            foreach (int col in new[] { 3, 4, 5 })
                Assert.Equal(ShapeType._1x1, p.game.grid.blocks[col, 0].shape_type);
            Assert.Equal("...GG...", p.Row(1));
            Assert.Equal("...GG...", p.Row(2));
        }
    }

    [Fact]
    public void TheGameEndsOnlyWhenABlockRestsInTheTopRow()
    {
        using (Play p = Game())
        {
            // The 1x1 starts in row 15 and falls to row 0 during the drop; passing through the top
            // does not end the game.
            p.SetGrid((0, 0, ShapeType._2x1, R, N), (4, 15, ShapeType._1x1, B, N));
            p.Slide(0, 0, 1);
            Assert.Equal(GameplayState.GAMEPLAY, p.game.gameplay_state);
            Assert.Equal('b', p.Grid[4, 0]);

            p.EndGame(0);
            Assert.NotEqual(GameplayState.GAMEPLAY, p.game.gameplay_state);
            Assert.Equal(GridState.GAMEOVER, p.game.grid.state);
        }
    }

    [Fact]
    public void ASavedGridComesBackWithItsBlocksCountersAndScore()
    {
        using (Play p = Game())
        {
            p.SetGrid((1, 0, ShapeType._3x1, B, BlockType.LOCKED), (4, 1, ShapeType._1x3, R, BlockType.BUSTER),
                (6, 0, ShapeType._2x2, BlockColor.NONE, BlockType.GRAY), (0, 1, ShapeType._1x1, R, BlockType.BREAKER),
                (2, 1, ShapeType._L4_TR, R, N));
            Grid g = p.game.grid;
            g.breaker_count = 1;
            g.breaker_colors[0] = R;
            g.locked_count = 2;
            g.buster_countdown = 1;
            g.gray_count = 7;
            g.total_blocks_destroyed = 650;
            g.drop_destroy_streak = 3;
            p.game.game_score = 777;
            p.game.difficulty = 1;
            p.game.SaveGridSaveData(p.game.grid_save_main);
            // The alive blocks are taken in the array's own order, and the check after the reload
            // compares them as an ordered list.
            var blocks = g.blocks.Cast<Block>().Where(b => b.alive).Select(b => (b.col, b.row, b.shape_type, b.color, b.type)).ToArray();

            p.Restart(gm => gm.tutorial_state = TutorialState.DONE);
            p.StartClassic();
            g = p.game.grid;
            Assert.Equal(blocks, g.blocks.Cast<Block>().Where(b => b.alive).Select(b => (b.col, b.row, b.shape_type, b.color, b.type)).ToArray());
            Assert.Equal((1, R, 2, 1, 7, 650, 3), (g.breaker_count, g.breaker_colors[0], g.locked_count, g.buster_countdown, g.gray_count, g.total_blocks_destroyed, g.drop_destroy_streak));
            Assert.Equal(777, p.game.game_score);
            Assert.Equal(1, p.game.difficulty);
        }
    }
}
