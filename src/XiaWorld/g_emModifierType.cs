namespace XiaWorld
{
    public enum g_emModifierType
    {
    }
}
