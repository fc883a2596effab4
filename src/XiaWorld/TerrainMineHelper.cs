namespace XiaWorld
{
    /// <summary>
    /// MapMaker's stand-in for a cell holding a mine: abstract, so the map gets the Mine plant
    /// thing on it and the Ground terrain under it.
    /// </summary>
    public class TerrainMineHelper : TerrainDef
    {
        public string Mine;

        public TerrainDef Ground;

        public TerrainMineHelper()
        {
            Abstract = true;
            Name = "MineHelper";
            PathCost = 100;
        }
    }
}
