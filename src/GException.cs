using XiaWorld;

/// <summary>
/// The game's assertion: a false condition is logged as an error with its message and the call
/// stack, and the game goes on.
/// </summary>
public static class GException
{
    public static void G_Assert(bool condition, string msg = null)
    {
        if (!condition)
        {
            KLog.Log(KLogLevel.Error, "Assert failed: " + (msg ?? string.Empty) + "\n" + System.Environment.StackTrace);
        }
    }
}
