/*
 * Lists four statuses; NONE, being zero, is the default value.
 */
namespace Ralvelia
{
    public enum IAPStatus
    {
        NONE,
        ATTEMPT_TO_BUY,
        FAILED,
        SUCCEEDED
    }
}
