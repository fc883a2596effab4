/*
 * The two severity levels a log entry can have: Debug and Error.
 */
namespace XiaWorld
{
    public enum KLogLevel
    {
        Debug,
        Error
    }
}
