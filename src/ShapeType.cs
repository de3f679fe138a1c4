namespace Ralvelia
{
    /** @brief The different shapes a block can have.
     * \note These shapes describe which cells a block occupies. The suffix
     * numbers represent the width and the height. The XXXY patterns are for
     * empty spaces.  E.g. 2x1 is a two cell wide and one cell tall block.
     */
    public enum ShapeType
    {
        /// <summary>
        /// The underscore prefix is required because C# names cannot start with a digit.
        /// </summary>
        _1x1,
        _2x1,
        _3x1,
        _1x2,
        _1x3,
        _2x2,
        /// <summary>
        /// Each L shape fills three cells of a 2x2 box.
        /// </summary>
        _L1_BL,     // XX
                    //  X
        _L2_BR,     // XX
                    // X
        _L3_TL,     //  X
                    // XX
        _L4_TR      // X
                    // XX
    }
}
