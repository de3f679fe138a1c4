/*
 * Lists block kinds; NUM equals the count of the five before.
 */
namespace Ralvelia
{
    /** @brief Block types.
     */
    public enum BlockType
    {
        NORMAL,
        GRAY,
        BREAKER,
        BUSTER,
        LOCKED,
        NUM
    };
}
