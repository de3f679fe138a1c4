/*
 * Exercises the ad, purchase, share, game-services and analytics paths of a running game. Checks
 * read lines printed to the console, which Play collects in Printed, or the scores and progress
 * recorded on Social, together with gem, skip and menu fields on the game. Unpaid marks the
 * tutorial done and turns ultimate mode off before the menu's first frames. AdTimeIsUp and
 * OpenAdMenu then bring up the ad countdown and its menu without waiting out the real timer.
 */
using System;
using System.IO;
using EasyMobile;
using Ralvelia;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    static void Unpaid(RGame g)
    {
        g.tutorial_state = TutorialState.DONE;
        g.ultimate_mode = false;
    }

    /// <summary>
    /// Lets AD_TIMER and the move grace pass; the countdown and its HUD button then show.
    /// </summary>
    static void AdTimeIsUp(Play p)
    {
        // One second past the limit, with no moves of grace left, so the next 40 frames show the
        // countdown.
        p.game.ad_timer = RGame.AD_TIMER + 1f;
        p.game.ad_timer_moves = 0;
        p.Frames(40);
    }

    static void OpenAdMenu(Play p)
    {
        AdTimeIsUp(p);
        // The button at the right edge, mid-height, opens the ad menu.
        p.Tap(RGame.UI_RIGHT - 40f, 0f, 70);
        Assert.True(p.HasUI(UIElementType.AD_MENU));
    }

    [Fact]
    public void RewardedAdFromTheHudGrantsGemsAndSkips()
    {
        using (Play p = new Play(before_menu: Unpaid))
        {
            p.StartClassic();
            OpenAdMenu(p);
            int gems = p.game.game_gems;
            int skips = p.game.game_skips;
            // The rewarded-video item shows its ad, then adds NORMAL_GEMS and two skips.
            p.Tap(0f, -108f, 60);
            Assert.Contains("Ad shown: rewardedVideo", p.Printed);
            Assert.Equal(gems + RGame.NORMAL_GEMS, p.game.game_gems);
            Assert.Equal(skips + 2, p.game.game_skips);
            Assert.True(p.HasPopup("WATCHING COMPLETE"));

            // Closing the ad menu unpauses the game and brings back the HUD.
            p.Tap(0f, 520f, 60);
            Assert.False(p.game.paused);
            Assert.False(p.HasUI(UIElementType.AD_MENU));
            Assert.True(p.HasUI(UIElementType.HUD));
        }
    }

    [Fact]
    public void DoubleGemsAfterAGameOverPaysOnce()
    {
        using (Play p = new Play(before_menu: Unpaid))
        {
            p.StartClassic();
            p.EndGame(400);
            p.Frames(120);
            // The 400-point game leaves 20 gems; the double-gems tap plays a rewarded ad and adds
            // another 20.
            Assert.Equal(20, p.game.game_gems);
            p.Tap(0f, 45f, 60);
            Assert.Contains("Ad shown: rewardedVideo", p.Printed);
            Assert.Equal(40, p.game.game_gems);
            Assert.True(p.game.gems_doubled);
            // With gems_doubled set, a second tap adds nothing.
            p.Tap(0f, 45f, 60);
            Assert.Equal(40, p.game.game_gems);
        }
    }

    static void Drop(Play p) => p.Tap(RGame.UI_LEFT + 40f, 0f, 60);

    [Fact]
    public void AdCountdownSpendsASkipElsePlaysTheAd()
    {
        using (Play p = new Play(before_menu: Unpaid))
        {
            p.StartClassic();
            // Called with no blocks, SetGrid leaves an empty board for the drops that follow.
            p.SetGrid();
            p.game.game_skips = 1;
            AdTimeIsUp(p);
            Assert.True(p.game.countdown_showing);
            // With a skip in hand, running the countdown out spends the skip and shows no ad, and
            // ad_timer_moves reads 10 afterwards.
            for (int i = 0; i < RGame.AD_MOVE_COUNT; i++) Drop(p);
            Assert.Equal(0, p.game.game_skips);
            Assert.False(p.game.countdown_showing);
            Assert.Equal(10, p.game.ad_timer_moves);
            Assert.DoesNotContain("Ad shown", p.Printed);

            AdTimeIsUp(p);
            // Without skips, the same countdown plays a video ad; afterwards the grid waits for
            // the player and menu_state is 1.
            for (int i = 0; i < RGame.AD_MOVE_COUNT; i++) Drop(p);
            p.Frames(60);
            Assert.Contains("Ad shown: video", p.Printed);
            Assert.Equal(GridState.READY, p.game.grid.state);
            Assert.False(p.game.countdown_showing);
            Assert.Equal(1, p.game.menu_state);
        }
    }

    [Fact]
    public void UltimateModePurchaseIsRefusedByTheStoreUnlessATestPays()
    {
        using (Play p = new Play(before_menu: Unpaid))
        {
            p.StartClassic();
            OpenAdMenu(p);
            // The cost the game shows is the store's price for the ultimate product.
            Assert.Equal(InAppPurchasing.GetIAPProductByName("ultimate").Price, p.game.game_manager.iap_manager.GetIAPCost(IAPName.ULTIMATE));
            // The store reports this purchase as failed. The game shows a cancel popup, stays out
            // of ultimate mode and keeps menu_state at 3.
            p.Tap(0f, 62f, 60);
            Assert.Contains("Purchase failed: ultimate", p.Printed);
            Assert.True(p.HasPopup("PURCHASE CANCELLED"));
            Assert.False(p.game.ultimate_mode);
            Assert.Equal(3, p.game.menu_state);

            // Once the store is set to pay the next purchase, the same tap turns on ultimate mode
            // and leaves no purchase pending.
            InAppPurchasing.PayNextPurchaseForTest();
            p.Tap(0f, 62f, 60);
            Assert.True(p.game.ultimate_mode);
            Assert.Equal(IAPStatus.NONE, p.game.iap_status);
            Assert.Equal(3, p.game.menu_state);
        }
    }

    [Fact]
    public void ShareReplaysTheLastMoveExportsUploadsAndShares()
    {
        using (Play p = new Play(before_menu: g => g.tutorial_state = TutorialState.DONE))
        {
            p.StartClassic();
            // A slide and 120 frames give the game a recent move to share as a clip.
            p.SlideAny();
            p.Frames(120);
            Assert.True(p.game.game_manager.CanShareGIF());

            p.Tap(RGame.UI_RIGHT - 40f, RGame.UI_TOP + 40f, 60);
            Assert.Equal(GameState.GS_SHARE, p.game.game_state);
            Assert.True(p.HasUI(UIElementType.SHARE_MENU));
            Assert.True(p.game.gif_fade > 0f);
            // The share page's preview texture is one of the recorded clip's frames.
            Assert.Contains(p.game.url_base2.mesh_renderer.material.mainTexture, p.game.game_manager.gif_clip.Frames);

            // Exporting writes the GIF and uploads it; the upload URL is a file URI inside the
            // save folder's uploads directory.
            p.Tap(0f, 150f, 30);
            Assert.True(File.Exists(p.game.game_manager.gif_path));
            Assert.True(p.game.game_manager.gif_upload_complete);
            string upload = new Uri(p.game.game_manager.giphy_url).LocalPath;
            Assert.Equal(Path.Combine(p.save_dir, "uploads"), Path.GetDirectoryName(upload));
            Assert.True(File.Exists(upload));

            // The shared text ends with the upload URL after " - ".
            p.Tap(0f, 240f, 5);
            Assert.Contains("Share text: ", p.Printed);
            Assert.Contains(" - " + p.game.game_manager.giphy_url, p.Printed);

            p.Tap(0f, 520f, 60);
            Assert.Equal(GameState.GS_GAMEPLAY, p.game.game_state);
            Assert.False(p.game.paused);

            // An upload that fails says so, and the next clip's upload does not.
            p.SlideAny();
            p.Frames(120);
            p.Tap(RGame.UI_RIGHT - 40f, RGame.UI_TOP + 40f, 60);
            // With no settle frames, the test deletes every GIF in the save folder before the next
            // 30 frames run, and the upload then reports an error.
            p.Tap(0f, 150f, 0);
            foreach (string gif in Directory.GetFiles(p.save_dir, "*.gif")) File.Delete(gif);
            p.Frames(30);
            Assert.True(p.game.game_manager.gif_upload_error);
            p.Tap(0f, 520f, 60);
            p.SlideAny();
            p.Frames(120);
            p.Tap(RGame.UI_RIGHT - 40f, RGame.UI_TOP + 40f, 60);
            p.Tap(0f, 150f, 30);
            // A later export uploads again and clears the error flag.
            Assert.True(p.game.game_manager.gif_upload_complete);
            Assert.False(p.game.game_manager.gif_upload_error);
            p.Tap(0f, 520f, 60);

            // From the game-over menu, BACK leads back to it.
            p.EndGame(300);
            p.Frames(120);
            // From the game-over screen, y=200 opens the share page, and its back tap returns to
            // the game-over menu.
            p.Tap(0f, 200f, 60);
            Assert.True(p.HasUI(UIElementType.SHARE_MENU));
            p.Tap(0f, 520f, 90);
            Assert.Equal(GameplayState.GAMEOVER, p.game.gameplay_state);
            Assert.True(p.HasUI(UIElementType.GAME_OVER_MENU));
        }
    }

    [Fact]
    public void GameServicesSignInAtTheMenuAndTakeScoresAndAchievementsAtGameOver()
    {
        using (Play p = new Play(before_menu: g => g.tutorial_state = TutorialState.DONE))
        {
            Assert.True(p.game.GameServicesActive());
            p.StartClassic();
            p.EndGame(4321);
            p.Frames(120);
            // The final score goes to the first leaderboard id, and the games-played achievement
            // is reported at full progress.
            Assert.Equal(4321, Social.ReportedScores[p.game.google_lb[0]]);
            Assert.True(p.game.achievements.achieve_complete[(int)AchieveType.GAMES_PLAYED]);
            Assert.Equal(100.0, Social.ReportedProgress[p.game.google_ach[(int)AchieveType.GAMES_PLAYED]]);
        }
    }

    [Fact]
    public void AnalyticsEventsCarryTheirValues()
    {
        using (Play p = new Play(before_menu: g => g.tutorial_state = TutorialState.DONE))
        {
            p.StartClassic();
            p.EndGame(1234);
            p.Frames(120);
            // The game-over event carries the score, and opening share from the game-over screen
            // sends its own event.
            Assert.Contains("Analytics: game_over_normal score=1234", p.Printed);
            p.Tap(0f, 200f, 60);
            Assert.Contains("Analytics: share_game_over", p.Printed);
        }
    }
}
