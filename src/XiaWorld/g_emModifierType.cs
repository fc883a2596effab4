namespace XiaWorld
{
    public enum g_emModifierType
    {
        // XmlSerializer refuses an enum with no value (ModifierDef.Type).
        Normal
    }
}
