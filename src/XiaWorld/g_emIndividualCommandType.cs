namespace XiaWorld
{
    public enum g_emIndividualCommandType
    {
        Attack,
        MulAttack,
        EatItem,
        EquipItem,
        ItemShelf,
        ItemShelfFabo,
        Teach,
        MoveNpc,
        Bury,
        PaintCharm,
        RefiningFabao,
        RefiningDan,
        CastSkill,
        BrokenNeck,
        BrokenGodNeck,
        // From RobBodyLow up to Max every type takes a command name in objs[2]; the types above
        // take none (RefiningFabao takes an int).
        RobBodyLow,
        RobBodyHigh,
        AbsorbLing,
        AbsorbLing_Live,
        AbsorbLing_Body,
        AbsorbLing_Thing,
        AbsorbLing_Item,
        CloseDoor,
        RebornSelf,
        SoulCrystalYouPowerUp,
        SoulCrystalLingPowerUp,
        NpcWithSelf,
        Npc,
        NormalNpc,
        NormalNpcRace,
        NormalRaceSexNpc,
        Plant,
        DieStay,
        BuildPuppet,
        MakePuppet,
        MakeSoulCrystal,
        Max
    }
}
