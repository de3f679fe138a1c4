namespace Ralvelia
{
    /** @brief The things the game can be doing when in the gameplay state.
     */
    public enum GameplayState
    {
        INIT,
        GAMEPLAY,
        AD_PLAYING,
        GAMEOVER_INIT,
        GAMEOVER_ANIM,
        /// <summary>
        /// Highest value, 5; this enum has no count member.
        /// </summary>
        GAMEOVER
    }
}
