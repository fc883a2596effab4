/*
 * Names eight replay data types, ChangeMode (0) through SchoolPlan (7).
 */
namespace XiaWorld
{
    public enum g_emReplayDataType
    {
        ChangeMode,
        MouseOnMap,
        ThingBnt,
        BuildingProduce,
        NpcJob,
        PlantArea,
        StorageArea,
        SchoolPlan
    }
}
