namespace Ralvelia
{
    /** @brief Player rank, or level.
     *
     */
    public enum GameRank
    {
        /// <summary>
        /// ROOKIE is 0, the value a default-initialised GameRank holds.
        /// </summary>
        ROOKIE,
        PRO,
        EXPERT,
        MASTER,
        CHAMPION,
        LEGEND,
        NUM
    };
}
