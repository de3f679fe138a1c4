namespace Ralvelia
{

    /** @brief Block colors.
     */
    public enum BlockColor
    {
        BLUE,
        RED,
        NONE,
        /// <summary>
        /// NUM is 3, counting NONE along with BLUE and RED.
        /// </summary>
        NUM
    }
}
