/*
 * Declares one equip type, AtkFabao, which is also the default 0.
 */
namespace XiaWorld
{
    public enum g_emEquipType
    {
        AtkFabao
    }
}
