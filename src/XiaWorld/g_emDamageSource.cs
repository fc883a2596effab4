/*
 * Names damage sources; None, the default 0, comes before Thunder and Fire.
 */
namespace XiaWorld
{
    public enum g_emDamageSource
    {
        None,
        Thunder,
        Fire
    }
}
