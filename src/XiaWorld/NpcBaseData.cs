using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The five base stats (g_emNpcBasePropertyType order: perception, physique, charisma,
    /// intelligence, luck), each its rolled value plus what was added later; 0..10 is the usual range.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NpcBaseData
    {
        [JsonProperty] public float[] Values = new float[5];
        [JsonProperty] public float[] Addions = new float[5];

        /// <summary>Adds to a stat; a max above 0 caps the stat there.</summary>
        public void AddAddion(g_emNpcBasePropertyType type, float v, int max = 0)
        {
            int i = (int)type;
            Addions[i] += v;
            if (max > 0 && Values[i] + Addions[i] > max)
                Addions[i] = max - Values[i];
        }

        public float GetValue(g_emNpcBasePropertyType type)
        {
            int i = (int)type;
            return Mathf.Max(0f, Values[i] + Addions[i]);
        }
    }
}
