namespace XiaWorld
{
    /// <summary>
    /// Registered with the world's managers; nothing in the game reads it.
    /// </summary>
    public class UiSetting : IManagerModule
    {
    }
}
