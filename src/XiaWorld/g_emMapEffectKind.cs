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
        // Kinds from End on skip the room check, like the ling kinds in EffectMapData.GetEffect.
        End,
        Jin,
        Mu,
        Shui,
        Huo,
        Tu,
        Chaos
    }
}
