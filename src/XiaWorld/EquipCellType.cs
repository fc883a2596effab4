/*
 * The kinds of equipment cell, with None as the default zero value.
 */
namespace XiaWorld
{
    public enum EquipCellType
    {
        None,
        Weapon,
        Fabao,
        Treasure,
        Esoterica
    }
}
