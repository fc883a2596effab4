/*
 * An area is a JSON-saved list of grid keys, plus runtime links to its def, HUD and map. AddGrid
 * and RemoveGrid keep AreaMgr's cell index in step with the list, run the subclass hooks and raise
 * AreaUpdate. Removing the last cell also unregisters the area from AreaMgr.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// A set of grid keys of one area kind. AreaMgr makes it (CreateArea) and indexes its cells;
    /// an area left with no cell is removed.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AreaBase
    {
        [JsonProperty] public int ID;
        [JsonProperty] public string DefName;
        [JsonProperty] public List<int> m_lisGrids = new List<int>();

        public AreaDef def;
        public Wnd_ThingHUD HUD;
        public Map map;

        /// <summary>
        /// The ID is appended with no separator; for example, display name "Store" and ID 3 give
        /// "Store3".
        /// </summary>
        public string Name => def.DisplayName + ID;

        /// <summary>The world position of the middle of its cells.</summary>
        public Vector3 Center
        {
            get
            {
                var v = Vector3.zero;
                foreach (var k in m_lisGrids)
                {
                    v += GridMgr.Inst.Grid2Postion(k);
                }
                // Returns the average of the cell positions, and the zero vector for an empty area
                // instead of dividing by zero.
                return m_lisGrids.Count > 0 ? v / m_lisGrids.Count : v;
            }
        }

        public void AddGrid(int key)
        {
            // Invalid keys and keys the area already holds are ignored, so this area never adds a
            // duplicate entry to the index.
            if (!GridMgr.Inst.KeyVaild(key) || m_lisGrids.Contains(key))
            {
                return;
            }
            m_lisGrids.Add(key);
            AreaMgr.Instance.IndexGrid(this, key, true);
            OnAddGrid(key);
            EventMgr.Instance.EventTrigger(g_emEvent.AreaUpdate, null, this);
        }

        public void RemoveGrid(int key)
        {
            if (!m_lisGrids.Remove(key))
            {
                return;
            }
            AreaMgr.Instance.IndexGrid(this, key, false);
            OnRemoveGrid(key);
            // Emptying an area removes it from AreaMgr and disposes its HUD, yet the AreaUpdate
            // event is still raised for it afterwards.
            if (m_lisGrids.Count == 0)
            {
                AreaMgr.Instance.RemoveArea(this);
            }
            EventMgr.Instance.EventTrigger(g_emEvent.AreaUpdate, null, this);
        }

        public void RemoveAllGrid()
        {
            // Loops over a copy because RemoveGrid changes the list.
            foreach (var k in m_lisGrids.ToArray())
            {
                RemoveGrid(k);
            }
        }

        protected virtual void OnAddGrid(int key)
        {
        }

        protected virtual void OnRemoveGrid(int key)
        {
        }
    }
}
