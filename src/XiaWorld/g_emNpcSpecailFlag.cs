namespace XiaWorld
{
    public enum g_emNpcSpecailFlag
    {
        // 0 is no flag (UILogicMode_IndividualCommand.cs:1204).
        None = 0,
        FLAG_MAGIC,
        FLAG_NONEED,
        FLAG_NOLING,
        FLAG_FREEPATH,
        FLAG_DROPSOULCRYSTAL,
        FLAG_ISTEACHER,
        FLAG_ANIMAL_LEAVEMAP,
        NpcBindPuppet,
        PuppetBindNpc,
        HelperType,
        WaitHelping,
        TeachFlag,
        LostHand
    }
}
