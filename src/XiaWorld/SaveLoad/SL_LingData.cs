using System.Collections.Generic;

namespace XiaWorld.SaveLoad
{
    /// <summary>
    /// LingMapData's save form: the grid size, the keys of the source tiles, and per tile
    /// {key, value, source value}.
    /// </summary>
    public class SL_LingData
    {
        public int Size;
        public List<int> Source = new List<int>();
        public List<int[]> Value = new List<int[]>();
    }
}
