namespace Ralvelia
{

    /** @brief States the main game state the game can be in.
     */
    public enum GameState
    {
        /// <summary>
        /// GS_INIT is 0, so a default-initialised GameState is the initial state.
        /// </summary>
        GS_INIT,
        GS_MAIN_MENU,
        GS_SCORE_ADVANCE,
        GS_OPTIONS,
        GS_SHARE,
        GS_MORE_INFO,
        GS_LEADERBOARD,
        GS_OPTIONS_AD,
        GS_GAMEPLAY
    }
}
