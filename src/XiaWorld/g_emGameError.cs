namespace XiaWorld
{
    public enum g_emGameError
    {
        None = 0,
        // GameMain clears Error to None, MainManager.Load checks for Normal: both mean no error.
        Normal = 0,
        LoadFail
    }
}
