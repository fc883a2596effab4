namespace XiaWorld
{
    public enum g_emMapEffectKind
    {
        Fertility,
        Beauty,
        MoveLock,
        Tempture,
        Ling,
        LingAddion,
        Light,
        // Kinds from End on skip the room check, like the ling kinds (EffectMapData.cs:313).
        End,
        Jin,
        Mu,
        Shui,
        Huo,
        Tu,
        Chaos
    }
}
