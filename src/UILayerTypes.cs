namespace Ralvelia
{
    /** @brief Layers the UI elements are drawn on.
     */
    public enum UILayerTypes
    {
        /// <summary>
        /// FRONT is 0 and PAUSE is 1; NUM_LAYER_TYPES, 2, must stay last.
        /// </summary>
        FRONT, PAUSE, NUM_LAYER_TYPES
    }
}
