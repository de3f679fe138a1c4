namespace Ralvelia
{
    /** @brief Where to start drawing a string.
     */
    public enum StringOffset
    {
        LEFT,
        CENTER,
        RIGHT,
        /// <summary>
        /// Count of offset styles, 3; keep it last so it stays a count.
        /// </summary>
        NUM_STRING_OFFSTYPES
    }
}
