using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>The root of a def file as DefFile reads it (root and item names given at load).</summary>
    public class DefList<T>
    {
        public List<T> List;
    }
}
