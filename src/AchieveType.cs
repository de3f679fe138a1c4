namespace Ralvelia
{
    /** @brief The set of achievements in the game.
     *
     */
    public enum AchieveType
    {
        ROWS_DESTROYED,
        COLOR_ROWS,
        TOTAL_SCORE,
        BIG_SCORE,
        GAMES_PLAYED,
        BIG_COMBO,
        SPEED_UNLOCKED,
        TRACK_UP,
        COLOR_UP,
        RANK_UP,
        /// <summary>
        /// Equals the number of achievements above; keep it last so it stays a count.
        /// </summary>
        NUM_ACHIEVEMENTS
    }
}
