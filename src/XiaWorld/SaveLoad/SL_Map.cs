namespace XiaWorld.SaveLoad
{
    /// <summary>
    /// The map's extra save data (Map.GetSaveData / LoadSaveData through SLClassDataAddion): the
    /// parts of the map that are not JSON properties of Map write their own field here
    /// (SpreadMapData.GetSaveData(SL_Map) / LoadSaveData(SL_Map)); their owner adds the field.
    /// </summary>
    public class SL_Map
    {
        public System.Collections.Generic.List<int> Fire;
    }
}
