/*
 * Drives a running game through the Play harness and checks its rules: where quads and text land
 * in a render layer, when achievements complete and are reported to the Social stub, how random
 * colours and tracks are picked, and how the high-score lists are capped.
 */
using System;
using Ralvelia;
using UnityEngine;
using Xunit;

public class GameRulesTests
{
    [Fact]
    public void QuadsAreDrawnInWorldSpaceWithUIYDownAndStaleQuadsCollapse()
    {
        using (Play p = new Play())
        {
            RGame g = p.game;
            UnityRenderLayer layer = g.url_overlay;
            g.StartDrawing(layer);
            g.DrawQuadUI(new Vector2(10f, 20f), 5f, 3f, g.C_white, 0.5f, (int)AtlasIndex0.BOX_SOLID1);
            g.DrawQuadUI(new Vector2(0f, 0f), 1f, 1f, g.C_white, 1f, (int)AtlasIndex0.BOX_SOLID1);
            g.EndDrawing();
            // The asserts treat (10, 20) as the centre, 5 and 3 as half extents, and y as negated.
            // That puts corner 0 at (10 - 5, -(20 - 3)) = (5, -17) and corner 2 at (15, -23), and
            // the 0.5 alpha goes into the vertex colour.
            Assert.Equal(new Vector3(5f, -17f, 0f), layer.vertices[0]);
            Assert.Equal(new Vector3(15f, -23f, 0f), layer.vertices[2]);
            Assert.Equal(0.5f, layer.colors[0].a);

            g.StartDrawing(layer);
            g.DrawQuadUI(new Vector2(10f, 20f), 5f, 3f, g.C_white, 1f, (int)AtlasIndex0.BOX_SOLID1);
            g.EndDrawing();
            // A redraw with one quad must zero vertices 4 to 7, which the earlier second quad
            // used, so stale geometry draws nothing.
            Assert.Equal(1, layer.num_quads);
            Assert.Equal(Vector3.zero, layer.vertices[4]);
            Assert.Equal(Vector3.zero, layer.vertices[7]);

            // Right-aligned text is the left-aligned text moved back by its width.
            float width = 0f;
            foreach (char c in "SCORE") width += g.cur_font.text_advance[c] * 10f;
            g.StartDrawing(layer);
            g.DrawStringAlignLeft("SCORE", new Vector2(100f, 0f), 10f, g.C_white);
            int glyphs = g.quadIndex;
            g.DrawStringAlignRight("SCORE", new Vector2(100f, 0f), 10f, g.C_white);
            // Both calls add the same glyph count, so the right-aligned copy starts at vertex
            // glyphs * 4; each x is compared to 3 decimals.
            Assert.Equal(2 * glyphs, g.quadIndex);
            for (int i = 0; i < glyphs * 4; i++) Assert.Equal(layer.vertices[i].x - width, layer.vertices[glyphs * 4 + i].x, 3);
            g.EndDrawing();
        }
    }

    [Fact]
    public void AchievementsCompleteAtTheirGoalAndAreReported()
    {
        using (Play p = new Play())
        {
            Achievements a = p.game.achievements;
            int total = (int)AchieveType.TOTAL_SCORE;
            // 60000 alone must fall short of the goal and 100000 in total must reach it, which
            // reports 100 percent under the achievement's Google id.
            a.AchieveAddValue(total, 60000);
            Assert.False(a.achieve_complete[total]);
            a.AchieveAddValue(total, 40000);
            Assert.True(a.achieve_complete[total]);
            Assert.Equal(100.0, Social.ReportedProgress[p.game.google_ach[total]]);

            int combo = (int)AchieveType.BIG_COMBO;
            // AchieveMax keeps the larger value, so 2 after 3 leaves 3.
            a.AchieveMax(combo, 3);
            a.AchieveMax(combo, 2);
            Assert.Equal(3, a.achieve_value[combo]);
            Assert.False(a.achieve_complete[combo]);
        }
    }

    [Fact]
    public void RandomizedColoursAndTracksPickAnotherUnlockedOne()
    {
        using (Play p = new Play(before_menu: g => { g.ultimate_mode = false; g.randomize_colors = true; g.randomize_tracks = true; }))
        {
            RGame g = p.game;
            // With only palettes 0 and 1 unlocked, each forced pick must switch to the other one,
            // so the picks alternate from whichever came first.
            g.cp_unlocked[1] = true;
            g.mt_unlocked[3] = true;
            int[] picks = new int[4];
            for (int i = 0; i < 4; i++)
            {
                g.MaybeRandomizeColors(true);
                picks[i] = g.cp_active;
            }
            Assert.Equal(new[] { picks[0], 1 - picks[0], picks[0], 1 - picks[0] }, picks);

            // Below the target score nothing changes. Passing it picks a new palette and moves the
            // target up by one COLOR_SWITCH.
            g.game_score = RGame.COLOR_SWITCH - 1;
            g.target_color_switch_score = RGame.COLOR_SWITCH;
            int active = g.cp_active;
            g.MaybeRandomizeColors(false);
            Assert.Equal(active, g.cp_active);
            g.game_score = RGame.COLOR_SWITCH + 10;
            g.MaybeRandomizeColors(false);
            Assert.NotEqual(active, g.cp_active);
            Assert.Equal(2 * RGame.COLOR_SWITCH, g.target_color_switch_score);

            for (int i = 0; i < 4; i++)
            {
                g.UpdateMusicTrack(true);
                Assert.Contains(g.mt_active, new[] { 0, 3 });
            }
        }
    }

    [Fact]
    public void HighScoreListsKeepTheBestTwentyInOrder()
    {
        using (Play p = new Play())
        {
            // Speed scores 10 to 250 plus 155 keep the best twenty: 250 to 160 at indices 0 to 9,
            // 155 at 10, then 150 down to 70 at 19. The normal list stays empty.
            for (int s = 1; s <= 25; s++) p.game.AddNewScore(s * 10, true);
            p.game.AddNewScore(155, true);
            Assert.Equal(250, p.game.scores_spd[0]);
            Assert.Equal(160, p.game.scores_spd[9]);
            Assert.Equal(155, p.game.scores_spd[10]);
            Assert.Equal(70, p.game.scores_spd[19]);
            Assert.Equal(0, p.game.scores_nrml[0]);
        }
    }
}
