namespace Ralvelia
{
    /** @brief The state of the grid.
     */
    public enum GridState
    {
        /// <summary>
        /// WAITING_FOR_AD is 0, so a default-initialised GridState starts there, not at READY.
        /// </summary>
        WAITING_FOR_AD,
        READY,
        FALLING,
        DESTROY,
        DESTROY_ANIM,
        SPAWN,
        TUTORIAL_SWITCH,
        GAMEOVER,
        NUM
    }
}
