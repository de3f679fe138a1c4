namespace Ralvelia
{
    /** @brief The state of a grid cell.
     */
    public enum CellState
    {
        /// <summary>
        /// OCCUPIED is 0, so a default-initialised CellState reads as occupied, not empty.
        /// </summary>
        OCCUPIED,
        EMPTY,
        NUM
    }
}
