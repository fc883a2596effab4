namespace XiaWorld
{
    public enum g_emItemLable
    {
        None,
        Weapon,
        SpellPaper,
        Esoterica,
        // RefiningFabao makes label 14 + the chosen kind.
        FightFabao = 14,
        TreasureFabao = 15
    }
}
