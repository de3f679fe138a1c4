/*
 * Lists eleven kinds from COLOR_LINE to LINE_SPARKLE; NUM holds their count, eleven.
 */
namespace Ralvelia
{
    public enum MSPType
    {
        COLOR_LINE,
        BREAKER,
        GRAY,
        BUSTER,
        LOCKED_CREATE,
        DELAYED_LOAD,
        DROP_OUTLINE,
        LOCK_OUTLINE,
        BLOCK_CREATE,
        BREAKER_CREATE,
        LINE_SPARKLE,
        NUM
    }
}
