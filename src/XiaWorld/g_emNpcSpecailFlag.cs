/*
 * Numbers special flags one after another, FLAG_MAGIC as 1 up to LostHand as 13, not as separate
 * bits.
 */
namespace XiaWorld
{
    public enum g_emNpcSpecailFlag
    {
        // 0 is no flag.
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
