/*
 * Lists sound effects by lowercase name, with none first and num last, so real effects sit between
 * them.
 */
namespace Ralvelia
{
    /** @brief The sound effect to play.
     */
    public enum SoundEffect
    {
        /// <summary>
        /// Value zero, so a default SoundEffect is none rather than a real sound.
        /// </summary>
        none,
        ad_warning,
        block_appear1,
        block_appear2,
        block_drop1,
        block_land1,
        block_move1,
        block_move2,
        block_move2b,
        block_touch,
        breaker_appear2,
        breaker_destroy1,
        combo_rocks,
        combo_rock_low,
        danger1,
        difficulty_up1,
        gameover_part1,
        game_start1,
        gray_appear1,
        gray_destroy1,
        gray_destroy2,
        hit1,
        lock_appear1,
        old_3rowbomb_use,
        old_hit_general,
        rank_unlocked1,
        row_color_destroy1,
        row_destroy1,
        row_destroy2,
        speed_drop1,
        speed_unlocked1,
        speed_warning1,
        triple_appear1,
        triple_destroy1,
        ui_hit1,
        ui_hit2,
        ui_hit3,
        ui_touch,
        ui_touch2,
        /// <summary>
        /// Equals 39, one past ui_touch2; counts none too, so 38 actual effects.
        /// </summary>
        num
    }
}
