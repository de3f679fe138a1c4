namespace Ralvelia
{
    /** @brief Which version of the pause/options menu to display.
     *
     * Paused is shown when the player just accidentally opens the menu
     * while playing. Options needs to be shown if the player chooses to
     * view them.
     */
    public enum PauseVersion
    {
        PAUSE,
        OPTIONS,
        /// <summary>
        /// NUM is 2, one per menu version; keep it last.
        /// </summary>
        NUM
    }
}
