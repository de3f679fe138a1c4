/*
 * Plays whole games through the Play harness with simulated touches and frames: sliding and
 * clearing in classic mode, the first-game tutorial and its ad steps, game-over rewards and menus,
 * the speed-mode timer, starting from a chosen score row, and resuming a left game. Grid rows are
 * read back as strings of one character per cell.
 */
using System;
using System.Linq;
using Ralvelia;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// Marks the tutorial as finished before the menu opens, so these tests play as a returning
    /// player.
    /// </summary>
    static void Returning(RGame g) => g.tutorial_state = TutorialState.DONE;

    [Fact]
    public void ClassicGameSlidesDropsClearsScoresAndWarns()
    {
        using (Play p = new Play(before_menu: Returning))
        {
            p.StartClassic();
            Assert.True(p.HasUI(UIElementType.HUD));
            Assert.Contains(p.game.grid.blocks.Cast<Block>(), b => b.alive);
            Assert.True(p.game.show_drop_button);

            // A press beside the grid takes hold of nothing, and a drag from there moves nothing.
            p.SetGrid((0, 0, ShapeType._2x1, BlockColor.BLUE, BlockType.NORMAL));
            // x = -265 lies beside the grid, so the press and the drag to -135 must leave the blue
            // 2x1 block where it was.
            p.host.Touch(-265f, Play.CellY(0));
            p.Frames(3);
            p.host.Move(-135f, Play.CellY(0));
            p.Frames(10);
            p.host.Release();
            p.Frames(60);
            Assert.Equal("bb......", p.Row(0));

            p.SetGrid((1, 0, ShapeType._3x1, BlockColor.BLUE, BlockType.NORMAL), (4, 0, ShapeType._3x1, BlockColor.RED, BlockType.NORMAL),
                (0, 1, ShapeType._2x1, BlockColor.BLUE, BlockType.NORMAL));
            p.Slide(0, 1, 6);
            // The slide must score 8 and row 0 must not read as the full row. Afterwards some live
            // block must sit at row 14 or above.
            Assert.Equal(8, p.game.game_score);
            Assert.NotEqual("bbbrrrbb", p.Row(0));
            Assert.Contains(p.game.grid.blocks.Cast<Block>(), b => b.alive && b.row >= 14);

            // Column 7 is stacked with red vertical blocks up to row 13, so the move must put the
            // game in danger: a DANGER! popup, a fading overlay and no drop button.
            p.SetGrid((0, 0, ShapeType._2x1, BlockColor.BLUE, BlockType.NORMAL), (7, 1, ShapeType._1x3, BlockColor.RED, BlockType.NORMAL),
                (7, 4, ShapeType._1x3, BlockColor.RED, BlockType.NORMAL), (7, 7, ShapeType._1x3, BlockColor.RED, BlockType.NORMAL),
                (7, 10, ShapeType._1x3, BlockColor.RED, BlockType.NORMAL), (7, 12, ShapeType._1x2, BlockColor.RED, BlockType.NORMAL));
            p.Slide(0, 0, 1);
            Assert.True(p.game.danger_of_dying);
            Assert.True(p.game.danger_fade > 0f);
            Assert.False(p.game.show_drop_button);
            Assert.True(p.HasPopup("DANGER!"));
        }
    }

    [Fact]
    public void FirstGameTeachesEachStepThenTheAdSteps()
    {
        using (Play p = new Play(before_menu: g => g.ultimate_mode = false))
        {
            p.StartClassic();
            // A first game starts the tutorial with a fixed opening row and its first popup.
            Assert.Equal(TutorialState.START, p.game.tutorial_state);
            Assert.True(p.HasPopup("SLIDING BLOCKS"));
            Assert.Equal("bbLL..LL", p.Row(0));

            // Each tutorial step moves on only after the slide it asks for; SLIDE_ANY2 takes two
            // slides before the colour-match step.
            p.Slide(2, 1, 2, 200);
            Assert.Equal(TutorialState.SLIDE_ANY, p.game.tutorial_state);
            Assert.True(p.HasPopup("HANGING BLOCKS"));
            p.Slide(3, 15, 3, 200);
            Assert.Equal(TutorialState.SLIDE_ANY2, p.game.tutorial_state);
            Assert.True(p.HasPopup("BLOCKS ON ANY ROW"));
            p.Slide(3, 15, 3, 200);
            p.Slide(0, 4, 4, 200);
            Assert.Equal(TutorialState.COLOR_LINE, p.game.tutorial_state);
            Assert.True(p.HasPopup("COLOR MATCH"));
            p.Slide(1, 15, -1, 200);
            Assert.Equal(TutorialState.FIRST_AD, p.game.tutorial_state);
            Assert.True(p.HasPopup("GAME ON"));
            // The tutorial slides must score nothing.
            Assert.Equal(0, p.game.game_score);

            // The first ad comes once AD_TIMER of play and the move grace have passed.
            p.game.ad_timer = RGame.AD_TIMER;
            p.SlideAny();
            // Up to 8 left-side taps, stopping as soon as the state leaves FIRST_AD; a countdown
            // must then be showing.
            for (int i = 0; i < 8 && p.game.tutorial_state == TutorialState.FIRST_AD; i++) p.Tap(RGame.UI_LEFT + 40f, 0f, 150);
            Assert.Equal(TutorialState.FIRST_AD2, p.game.tutorial_state);
            Assert.True(p.HasPopup("ADS SHOW ONCE IN A WHILE"));
            Assert.True(p.game.countdown_showing);

            p.Tap(RGame.UI_RIGHT - 40f, 0f, 60);
            Assert.Equal(TutorialState.DONE, p.game.tutorial_state);
            Assert.True(p.HasUI(UIElementType.AD_MENU));
        }
    }

    [Fact]
    public void GameOverPaysGemsKeepsTheScoreAndOffersPlayAgainAndTheMenu()
    {
        using (Play p = new Play(before_menu: Returning))
        {
            p.StartClassic();
            // Gems are expected at a twentieth of the score: 5200 gives 260, and the later
            // 100-point game adds 5, giving the 265 seen after the restart. 5200 also becomes the
            // best normal score and unlocks speed mode, and the saved grid is dropped.
            p.EndGame(5200);
            Assert.True(p.HasUI(UIElementType.GAME_OVER_POPUP));
            p.Frames(90);
            Assert.Equal(GameplayState.GAMEOVER, p.game.gameplay_state);
            Assert.True(p.HasUI(UIElementType.GAME_OVER_MENU));
            Assert.Equal(260, p.game.game_gems);
            Assert.Equal(5200, p.game.best_score_normal);
            Assert.Equal(5200, p.game.scores_nrml[0]);
            Assert.True(p.game.new_best_score);
            Assert.True(p.game.speed_unlocked);
            Assert.True(p.HasPopup("SPEED MODE UNLOCKED!"));
            Assert.False(p.game.grid_save_main.is_valid);

            // A tap at (0, 290) plays again with a fresh score.
            p.Tap(0f, 290f, 90);
            Assert.Equal(GameplayState.GAMEPLAY, p.game.gameplay_state);
            Assert.Equal(0, p.game.game_score);
            Assert.True(p.HasUI(UIElementType.HUD));

            p.EndGame(100);
            p.Frames(120);
            // The list is expected in descending order, with unused slots left at 0.
            Assert.Equal(new[] { 5200, 100, 0 }, p.game.scores_nrml[0..3]);
            p.Tap(RGame.UI_RIGHT - 40f, RGame.UI_TOP + 40f, 70);
            Assert.Equal(GameState.GS_MAIN_MENU, p.game.game_state);
            Assert.True(p.HasUI(UIElementType.MAIN_MENU));

            // The best score, the gems and the unlock must all survive a restart of the harness.
            p.Restart();
            Assert.Equal(5200, p.game.best_score_normal);
            Assert.Equal(265, p.game.game_gems);
            Assert.True(p.game.speed_unlocked);
        }
    }

    [Fact]
    public void SpeedModeTimerForcesADropWhenItRunsOut()
    {
        using (Play p = new Play(before_menu: g => { Returning(g); g.speed_unlocked = true; }))
        {
            p.Tap(0f, 5f, 90);
            Assert.True(p.game.speed_mode);
            float start = p.game.move_timer;
            p.Frames(120);
            // 120 frames must take 2 seconds off the timer, one sixtieth per frame.
            Assert.Equal(start - 2f, p.game.move_timer, 1);
            char[,] grid = p.Grid;
            float prev;
            // Steps one frame at a time until the timer rises, which marks its reset, or until it
            // has gone past -1 without rising.
            do
            {
                prev = p.game.move_timer;
                p.Frames(1);
            } while (p.game.move_timer <= prev && prev > -1f);
            // After the reset the timer must read 5 again, and once blocks settle the grid must
            // differ from the one saved before.
            Assert.Equal(5f, p.game.move_timer, 1);
            p.Settle();
            Assert.NotEqual(grid, p.Grid);
        }
    }

    [Fact]
    public void ScoreAdvanceStartsFromTheChosenRowAndGoesBack()
    {
        using (Play p = new Play(before_menu: g => { Returning(g); g.game_rank = GameRank.PRO; }))
        {
            p.StartClassic();
            // At PRO rank a classic start first offers score rows; a tap at (0, 520) goes back to
            // the menu.
            Assert.Equal(GameState.GS_SCORE_ADVANCE, p.game.game_state);
            Assert.True(p.HasUI(UIElementType.SCORE_ADVANCE_MENU));
            p.Tap(0f, 520f, 70);
            Assert.Equal(GameState.GS_MAIN_MENU, p.game.game_state);

            p.StartClassic();
            // The row tapped at (-120, -60) starts play at 1000 points, with 600 blocks counted as
            // destroyed and difficulty 1.
            p.Tap(-120f, -60f, 90);
            Assert.Equal(GameState.GS_GAMEPLAY, p.game.game_state);
            Assert.Equal(1000, p.game.game_score);
            Assert.Equal(600, p.game.grid.total_blocks_destroyed);
            Assert.Equal(1, p.game.difficulty);
        }
    }

    [Fact]
    public void ALeftGameResumesFromTheMenuAndAfterARestart()
    {
        using (Play p = new Play(before_menu: Returning))
        {
            p.StartClassic();
            p.SlideAny();
            p.game.game_score = 321;
            p.SlideAny();
            // The grid and score after the second slide are what a resume must bring back.
            char[,] grid = p.Grid;
            int score = p.game.game_score;

            // A top-left tap followed by a top-right tap must leave the game for the main menu.
            p.Tap(RGame.UI_LEFT + 40f, RGame.UI_TOP + 40f);
            p.Tap(RGame.UI_RIGHT - 40f, RGame.UI_TOP + 40f, 70);
            Assert.Equal(GameState.GS_MAIN_MENU, p.game.game_state);
            p.StartClassic();
            Assert.Equal(grid, p.Grid);
            Assert.Equal(score, p.game.game_score);
            Assert.True(p.HasPopup("LOADING GRID"));

            // The left game must also resume after a restart of the harness.
            p.Restart();
            p.StartClassic();
            Assert.Equal(grid, p.Grid);
            Assert.Equal(score, p.game.game_score);
        }
    }
}
