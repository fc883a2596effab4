// Stand-in for the Steam SDK's SteamManager script: the Steam client is not running on this
// machine, so it never initializes.
public class SteamManager
{
    public static bool Initialized
    {
        get { return false; }
    }
}
