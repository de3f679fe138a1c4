namespace Ralvelia
{
    /** @brief Which tutorials to display.
     */
    public enum TutType
    {
        LOCKED,
        BREAKER,
        BUSTER,
        GRAY,
        DANGER,
        REPLAY,
        ANY_LINE1,
        ANY_LINE2,
        ANY_LINE3,
        /// <summary>
        /// NUM is 9; the three ANY_LINE entries each count separately.
        /// </summary>
        NUM
    }
}
