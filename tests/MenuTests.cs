/*
 * Drives the menus the way a player would, with taps at fixed UI positions through Play. After
 * each step it checks game_state, which UI elements exist, audio levels, shop purchases and saved
 * options. Each Tap ends with a settle count of frames, larger where the tap changes page or
 * starts a game. Before-menu callbacks set up unlocked speed mode, gem totals, ultimate mode or a
 * previous play day before the menu's first frames run.
 */
using System;
using Ralvelia;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuAppearsWithMusicAndLeadsToEachPage()
    {
        // A new Play has already run 70 frames, so the main menu is up and its music is playing
        // before the first check.
        using (Play p = new Play())
        {
            Assert.Equal(GameState.GS_MAIN_MENU, p.game.game_state);
            Assert.True(p.HasUI(UIElementType.GAME_TITLE));
            Assert.True(p.HasUI(UIElementType.MAIN_MENU));
            Assert.Equal((int)Music.menu, p.game.audio.current_track);
            Assert.True(p.game.audio.music_source.isPlaying);

            // The tap at y=200 opens options, and the tap at y=520 with 70 frames returns to the
            // main menu. That same y=520 tap is the way back on the other pages too.
            p.Tap(0f, 200f);
            Assert.Equal(GameState.GS_OPTIONS, p.game.game_state);
            Assert.True(p.HasUI(UIElementType.OPTIONS_MENU));
            p.Tap(0f, 520f, 70);
            Assert.Equal(GameState.GS_MAIN_MENU, p.game.game_state);

            p.Tap(0f, 290f);
            Assert.Equal(GameState.GS_LEADERBOARD, p.game.game_state);
            Assert.True(p.HasUI(UIElementType.HIGH_SCORE_MENU));
            p.Tap(0f, 520f, 70);

            // StartClassic taps at y=-40 and enters a normal game, not a speed game.
            p.StartClassic();
            Assert.Equal(GameState.GS_GAMEPLAY, p.game.game_state);
            Assert.False(p.game.speed_mode);
        }
    }

    [Fact]
    public void SpeedModeOnceUnlocked()
    {
        using (Play p = new Play(before_menu: g => g.speed_unlocked = true))
        {
            // With speed_unlocked set before the first frames, this tap starts a speed-mode game
            // straight from the main menu.
            p.Tap(0f, 5f, 90);
            Assert.Equal(GameState.GS_GAMEPLAY, p.game.game_state);
            Assert.True(p.game.speed_mode);
            Assert.Equal(GameplayState.GAMEPLAY, p.game.gameplay_state);
        }
    }

    [Fact]
    public void OptionsCycleVolumesToggleRandomizingAndKeepThemAfterRestart()
    {
        using (Play p = new Play())
        {
            p.Tap(0f, 200f);
            // Each tap steps the effects level: the first lands on 0 and the next on 1, which
            // gives an effects volume of 0.25.
            p.Tap(0f, -180f, 5);
            Assert.Equal(0, p.game.option_volume_sfx);
            Assert.Equal(0f, p.game.audio.volume_fx);
            p.Tap(0f, -180f, 5);
            Assert.Equal(1, p.game.option_volume_sfx);
            Assert.Equal(0.25f, p.game.audio.volume_fx);

            // Three taps step the music level to 2. That level gives a 0.5 factor in the music
            // volume, where effects level 1 gave 0.25.
            p.Tap(0f, -90f, 5);
            p.Tap(0f, -90f, 5);
            p.Tap(0f, -90f, 5);
            Assert.Equal(2, p.game.option_volume_music);
            Assert.Equal(0.5f * 0.45f * UnityAudioLayer.MUSIC_VOLUME_MODIFIER, p.game.audio.music_source.volume, 4);

            // These two taps switch on colour and track randomizing.
            p.Tap(0f, -25f, 5);
            p.Tap(0f, 95f, 5);
            Assert.True(p.game.randomize_colors);
            Assert.True(p.game.randomize_tracks);

            p.Tap(0f, 520f, 70);
            Assert.Equal(GameState.GS_MAIN_MENU, p.game.game_state);
            Assert.True(p.HasUI(UIElementType.BASIC_TEXT));

            // Restart quits and reopens on the same save folder, so all four settings must come
            // back from what was written there.
            p.Restart();
            Assert.Equal(1, p.game.option_volume_sfx);
            Assert.Equal(2, p.game.option_volume_music);
            Assert.Equal(0.25f, p.game.audio.volume_fx);
            Assert.True(p.game.randomize_colors);
            Assert.True(p.game.randomize_tracks);
        }
    }

    [Fact]
    public void ShopSellsARankForGemsAndRefusesWithoutEnough()
    {
        using (Play p = new Play(before_menu: g => g.game_gems = 600))
        {
            p.Tap(0f, 200f);
            // This tap buys the PRO rank for 500 of the 600 gems, leaving 100.
            p.Tap(-220f, 270f, 5);
            Assert.Equal(GameRank.PRO, p.game.game_rank);
            Assert.Equal(100, p.game.game_gems);
            Assert.True(p.game.achievements.achieve_complete[(int)AchieveType.RANK_UP]);
            Assert.True(p.HasPopup("EXPERIENCE UPGRADE"));

            // With 100 gems the item at x=-110 is refused, and neither the rank nor the gem total
            // changes.
            p.Tap(-110f, 270f, 5);
            Assert.Equal(GameRank.PRO, p.game.game_rank);
            Assert.Equal(100, p.game.game_gems);
            Assert.Contains(p.game.ui_front.ui_element, e => e.alive && e.display_string == "NOT ENOUGH GEMS");
        }
    }

    [Fact]
    public void ShopSellsColoursAndTracksOutsideUltimateModeAndLetsUltimateSwitchFree()
    {
        using (Play p = new Play(before_menu: g => { g.ultimate_mode = false; g.game_gems = 450; }))
        {
            p.Tap(0f, 200f);
            // Outside ultimate mode, colours and tracks cost gems: 450 drops to 250 for colour
            // scheme 1, then to 50 for track 2, 200 each.
            p.Tap(-110f, 50f, 5);
            Assert.Equal(1, p.game.cp_active);
            Assert.True(p.game.cp_unlocked[1]);
            Assert.Equal(250, p.game.game_gems);
            Assert.True(p.game.achievements.achieve_complete[(int)AchieveType.COLOR_UP]);
            Assert.True(p.HasPopup("NEW COLOR SCHEME"));
            // Buying a scheme also makes it active, so the UI colour is rebuilt from scheme 1's
            // first hue.
            Assert.Equal(HSBColor.ConvertToColor(p.game.color_scheme_hues[1, 0], 0.95f, 0.2f), p.game.C_ui0);

            p.Tap(0f, 170f, 5);
            Assert.Equal(2, p.game.mt_active);
            Assert.True(p.game.mt_unlocked[2]);
            Assert.Equal(50, p.game.game_gems);
            Assert.True(p.game.achievements.achieve_complete[(int)AchieveType.TRACK_UP]);
            Assert.True(p.HasPopup("NEW MUSIC TRACK"));

            // With 50 gems left, colour scheme 3 is refused and scheme 1 stays active.
            p.Tap(110f, 50f, 5);
            Assert.Equal(1, p.game.cp_active);
            Assert.Contains(p.game.ui_front.ui_element, e => e.alive && e.display_string == "NOT ENOUGH GEMS");

            p.game.ultimate_mode = true;
            // In ultimate mode the same tap switches to scheme 3 at no cost and without marking it
            // unlocked.
            p.Tap(110f, 50f, 5);
            Assert.Equal(3, p.game.cp_active);
            Assert.False(p.game.cp_unlocked[3]);
            Assert.Equal(50, p.game.game_gems);
        }
    }

    [Fact]
    public void MoreOptionsPageRunsEachItem()
    {
        using (Play p = new Play())
        {
            p.Tap(0f, 200f);
            // From the options page, y=370 opens the page of extra items.
            p.Tap(0f, 370f, 70);
            Assert.Equal(GameState.GS_MORE_INFO, p.game.game_state);

            // The same item toggles the target frame rate between 30 and 60.
            p.Tap(0f, 120f, 5);
            Assert.Equal(30, Application.targetFrameRate);
            p.Tap(0f, 120f, 5);
            Assert.Equal(60, Application.targetFrameRate);

            // The next two items request a store review and open the developer's store page; each
            // leaves a printed line to check.
            p.Tap(0f, 210f, 5);
            Assert.Contains("Store review requested", p.Printed);
            p.Tap(0f, 300f, 5);
            Assert.Contains("OpenURL: http://play.google.com/store/apps/developer?id=ExampleDeveloper", p.Printed);
            int gems = p.game.game_gems;
            // Two taps on this item open the newsletter page and leave the gem total higher by a
            // single ULTIMATE_GEMS.
            p.Tap(0f, 390f, 5);
            p.Tap(0f, 390f, 5);
            Assert.Contains("OpenURL: http://developer.example/newsletter/", p.Printed);
            Assert.Equal(gems + RGame.ULTIMATE_GEMS, p.game.game_gems);

            p.Tap(0f, 520f, 70);
            Assert.Equal(GameState.GS_OPTIONS, p.game.game_state);
            p.Tap(0f, 370f, 70);
            // Back on the extra items page, the tap at (0, 0) starts the tutorial game with its
            // first popup.
            p.Tap(0f, 0f, 120);
            Assert.Equal(GameState.GS_GAMEPLAY, p.game.game_state);
            Assert.Equal(TutorialState.START, p.game.tutorial_state);
            Assert.True(p.HasUI(UIElementType.TUTORIAL_POPUP));
        }
    }

    [Fact]
    public void HighScoresShowTheKeptScoresAndTheLeaderboard()
    {
        using (Play p = new Play(before_menu: g => g.tutorial_state = TutorialState.DONE))
        {
            Assert.True(p.game.GameServicesActive());
            p.StartClassic();
            p.EndGame(900);
            p.Frames(120);
            // After 120 frames on the game-over screen, the tap near the top right corner returns
            // to the main menu, where y=290 opens high scores.
            p.Tap(RGame.UI_RIGHT - 40f, RGame.UI_TOP + 40f, 70);

            p.Tap(0f, 290f);
            Assert.True(p.HasUI(UIElementType.HIGH_SCORE_MENU));
            // The 900 just played is first among the kept normal-mode scores, and the slot after
            // it is still 0.
            Assert.Equal(new[] { 900, 0 }, p.game.scores_nrml[0..2]);
            // The leaderboard item prints the id it opens.
            p.Tap(0f, 430f, 5);
            Assert.Contains("Leaderboard LEADERBOARD_ID_PLACEHOLDER_1: ", p.Printed);
            p.Tap(0f, 520f, 70);
            Assert.Equal(GameState.GS_MAIN_MENU, p.game.game_state);
        }
    }

    [Fact]
    public void PauseOpensOptionsAndResumesTheSameGame()
    {
        using (Play p = new Play(before_menu: g => g.tutorial_state = TutorialState.DONE))
        {
            p.StartClassic();
            char[,] grid = p.Grid;
            int score = p.game.game_score;

            // The top-left corner pauses play and opens the options page.
            p.Tap(RGame.UI_LEFT + 40f, RGame.UI_TOP + 40f);
            Assert.Equal(GameState.GS_OPTIONS, p.game.game_state);
            Assert.True(p.game.paused);
            Assert.True(p.HasUI(UIElementType.OPTIONS_MENU));

            // From a paused game, the way back resumes play instead of going to the main menu, and
            // the board and score are unchanged.
            p.Tap(0f, 520f, 60);
            Assert.Equal(GameState.GS_GAMEPLAY, p.game.game_state);
            Assert.Equal(GameplayState.GAMEPLAY, p.game.gameplay_state);
            Assert.False(p.game.paused);
            Assert.True(p.HasUI(UIElementType.HUD));
            Assert.Equal(grid, p.Grid);
            Assert.Equal(score, p.game.game_score);
        }
    }

    [Fact]
    public void FirstMenuVisitOfADayAddsAFreeSkipOutsideUltimateMode()
    {
        // Setting the last play day to the day before today makes this launch the first menu visit
        // of a new day.
        using (Play p = new Play(before_menu: g => { g.ultimate_mode = false; g.last_played_doy = DateTime.Now.DayOfYear - 1; }))
        {
            Assert.Equal(1, p.game.game_skips);
            Assert.Contains(p.game.ui_front.ui_element, e => e.alive && e.display_string2 == "WELCOME BACK!");
            p.Tap(0f, 200f);
            // Visiting options and returning to the main menu again the same day adds no further
            // skip.
            p.Tap(0f, 520f, 70);
            Assert.Equal(1, p.game.game_skips);
        }
    }
}
