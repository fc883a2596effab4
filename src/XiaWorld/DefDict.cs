using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>A def table by name; GetDef gives null for an unknown name.</summary>
    public class DefDict<T> : Dictionary<string, T>
    {
        public T GetDef(string name)
        {
            T d;
            return name != null && TryGetValue(name, out d) ? d : default(T);
        }
    }
}
