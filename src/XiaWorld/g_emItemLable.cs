namespace XiaWorld
{
    public enum g_emItemLable
    {
        None,
        Weapon,
        SpellPaper,
        Esoterica,
        // RefiningFabao makes label 14 + the chosen kind (UILogicMode_IndividualCommand.cs:484).
        FightFabao = 14,
        TreasureFabao = 15
    }
}
