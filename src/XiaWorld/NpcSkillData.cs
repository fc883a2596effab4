/*
 * Stores skill experience per type and derives a level from it, capped at 20.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>An npc's skills: experience per kind; level n needs 100 * n * n experience (0..20).</summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NpcSkillData
    {
        [JsonProperty] public Dictionary<g_emNpcSkillType, float> Exp = new Dictionary<g_emNpcSkillType, float>();

        public int GetSkillLevel(g_emNpcSkillType type)
        {
            Exp.TryGetValue(type, out float e);
            // E.g. 950 experience gives sqrt(9.5) ≈ 3.08, so level 3; a missing type reads 0, so
            // level 0.
            return Mathf.Min(20, Mathf.FloorToInt(Mathf.Sqrt(e / 100f)));
        }

        public void AddSkillExp(g_emNpcSkillType type, float v)
        {
            Exp.TryGetValue(type, out float e);
            // Negative gains can lower experience, but it never goes below zero.
            Exp[type] = Mathf.Max(0f, e + v);
        }
    }
}
