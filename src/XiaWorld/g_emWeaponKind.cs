/*
 * Names weapon kinds; None is 0, then Sword through Double (4).
 */
namespace XiaWorld
{
    public enum g_emWeaponKind
    {
        None,
        Sword,
        Spear,
        Glove,
        Double
    }
}
