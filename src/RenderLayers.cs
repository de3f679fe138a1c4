namespace Ralvelia
{
    /** @brief Render instances are broken up into different layers.
     *
     */
    public enum RenderLayers
    {
        BASE,
        ADD,
        BASE2,
        OVERLAY,
        /// <summary>
        /// NUM is 4, the layer count; keep it last so it stays one.
        /// </summary>
        NUM
    }
}
