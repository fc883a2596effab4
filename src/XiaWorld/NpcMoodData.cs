/*
 * Keeps an npc's active moods by name, with definitions fetched from NpcMgr on each access.
 * AddMood replaces any mood of the same name or group. RealMoodValue sums the mood values with the
 * needs and a property. Step ages timed moods and drops expired or unknown ones.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// An npc's moods (Settings/Npc/Moods.xml). RealMoodValue = 100 + the moods' values + the
    /// needs' pull + property "NpcMoodAddV", within 0..200. A mood with a Duration wears off; one
    /// of the same Group replaces the other.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NpcMoodData
    {
        public class MoodDef
        {
            [XmlAttribute] public string Name;
            public string DisplayName;
            public string Group;
            public float Value;
            /// <summary>Game seconds it lasts; 0 = until removed.</summary>
            public float Duration;
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class Mood
        {
            [JsonProperty] public string Name;
            [JsonProperty] public string Ex;
            [JsonProperty] public float Time;
            /// <summary>
            /// Looked up on every read, so a mood whose name has no def gives null; every caller
            /// here checks for that.
            /// </summary>
            public MoodDef def => NpcMgr.Instance.GetMoodDef(Name);
        }

        public NpcPropertyMgr Mgr;
        [JsonProperty] public List<Mood> Moods = new List<Mood>();

        public void AddMood(string name, string ex = null)
        {
            MoodDef def = NpcMgr.Instance.GetMoodDef(name);
            if (def == null)
            {
                KLog.Err("Mood not found: " + name);
                return;
            }
            // A blank group matches nothing, so only a same-name mood is replaced then; with a
            // group, every mood sharing it is dropped first.
            Moods.RemoveAll(m => m.Name == name || !string.IsNullOrEmpty(def.Group) && m.def != null && m.def.Group == def.Group);
            // Time starts at 0 for the new mood.
            Moods.Add(new Mood { Name = name, Ex = ex });
        }

        public void RemoveMoodByGroup(string group)
        {
            Moods.RemoveAll(m => m.def != null && m.def.Group == group);
        }

        public float RealMoodValue
        {
            get
            {
                float v = 100f + Mgr.me.Needs.MoodEffect + Mgr.GetProperty("NpcMoodAddV");
                foreach (var m in Moods)
                    v += m.def != null ? m.def.Value : 0f;
                // E.g. a needs effect of -30, property 0 and moods of +20 and +150 give 240,
                // clamped to 200.
                return Mathf.Clamp(v, 0f, 200f);
            }
        }

        public void Step(float dt)
        {
            // Time advances only for moods with a positive Duration; a mood whose def can no
            // longer be found is dropped.
            Moods.RemoveAll(m => m.def == null || m.def.Duration > 0f && (m.Time += dt) >= m.def.Duration);
        }
    }
}
