namespace XiaWorld
{
    public enum EquipCellType
    {
        None
    }
}
