/*
 * Tallies working buildings, their positive tags and ground items per def name from the map's
 * things, each time rebuilt whole by Count. Step triggers Count as time passes, and a query made
 * before any count forces one first. No member is marked for Json.NET's opt-in mode, so the
 * tallies are never saved.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// What the sect has on its map: working buildings by def name and by tag, and the items on
    /// the ground by def name. Counted again each second (Step), or when first asked.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class WorldWarehouse
    {
        public World World;

        Dictionary<string, int> m_mapBuilding = new Dictionary<string, int>();
        Dictionary<string, int> m_mapTag = new Dictionary<string, int>();
        Dictionary<string, int> m_mapItem = new Dictionary<string, int>();
        /// <summary>
        /// -1 means never counted; with Step alone the first count needs 2 s of dt, e.g. steps of
        /// 0.5 give -0.5, 0, 0.5, then 1.0.
        /// </summary>
        float m_fTime = -1f;

        public WorldWarehouse()
        {
        }

        public WorldWarehouse(World w)
        {
            World = w;
        }

        public void Step(float dt)
        {
            m_fTime += dt;
            // Count resets the timer to 0 and drops any excess: steps of 0.7 give 0.7, then 1.4
            // (count), then 0.7 again.
            if (m_fTime >= 1f)
            {
                Count();
            }
        }

        void Count()
        {
            m_fTime = 0f;
            m_mapBuilding.Clear();
            m_mapTag.Clear();
            m_mapItem.Clear();
            var things = World?.map?.Things;
            // Without a map the tallies stay empty and the timer is 0, so every query returns 0
            // until a later Step counts.
            if (things == null)
            {
                return;
            }
            foreach (var t in things.GetThings(g_emThingType.Building))
            {
                if (t.IsValid && ((BuildingThing)t).BuildingState == g_emBuildingState.Working)
                {
                    Add(m_mapBuilding, t.def.Name, 1);
                    foreach (var tag in t.TagData.Tags)
                    {
                        // A tag counts only with a positive value, once for each working building
                        // carrying it.
                        if (tag.Value > 0)
                        {
                            Add(m_mapTag, tag.Key, 1);
                        }
                    }
                }
            }
            foreach (var t in things.GetThings(g_emThingType.Item))
            {
                if (t.IsValid && t.AtG)
                {
                    // Stack sizes add up, so two ground stacks of 5 and 3 give 8.
                    Add(m_mapItem, t.def.Name, t.Count);
                }
            }
        }

        static void Add(Dictionary<string, int> map, string name, int n)
        {
            map.TryGetValue(name, out int c);
            map[name] = c + n;
        }

        int Get(Dictionary<string, int> map, string name)
        {
            if (m_fTime < 0f)
            {
                Count();
            }
            map.TryGetValue(name, out int c);
            return c;
        }

        public int GetBuildingCount(string name)
        {
            return Get(m_mapBuilding, name);
        }

        public int GetBuildingCountByTag(string tag)
        {
            return Get(m_mapTag, tag);
        }

        public int GetItemCount(string name)
        {
            return Get(m_mapItem, name);
        }
    }
}
