using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// The ground of each cell. A cell's walk cost on the map is its terrain's PathCost (the map's
    /// base cost 1 plus PathCost - 1). Saved as a list of terrain names and the cells' indexes in
    /// runs (GameUlt.ToRuns).
    /// Cells changed after the world started remember their first terrain.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TerrainData
    {
        [JsonProperty] List<string> Names = new List<string>();
        int[] Data;
        [JsonProperty] List<int> Runs;
        [JsonProperty] Dictionary<int, string> Changed = new Dictionary<int, string>();

        TerrainDef[] m_arrTerrain;

        static Map map => World.Instance.map;

        public void Init(int w, int h)
        {
            m_arrTerrain = new TerrainDef[w * h];
            Data = new int[w * h];
            Names.Clear();
        }

        public TerrainDef GetTerrain(int key)
        {
            return m_arrTerrain != null && key >= 0 && key < m_arrTerrain.Length ? m_arrTerrain[key] : null;
        }

        public void SetTerrain(int key, TerrainDef def)
        {
            if (def == null || key < 0 || key >= m_arrTerrain.Length)
            {
                return;
            }
            var old = m_arrTerrain[key];
            if (old == def)
            {
                return;
            }
            if (old != null && World.Instance.IsStart && !Changed.ContainsKey(key))
            {
                Changed[key] = old.Name;
            }
            m_arrTerrain[key] = def;
            int i = Names.IndexOf(def.Name);
            if (i < 0)
            {
                i = Names.Count;
                Names.Add(def.Name);
            }
            Data[key] = i;
            int cost = def.PathCost - (old != null ? old.PathCost : 1);
            if (cost != 0)
            {
                map.AddNodeWalkCost(key, cost);
            }
        }

        [OnSerializing]
        void OnSaving(StreamingContext context)
        {
            Runs = GameUlt.ToRuns(Data.Length, k => Data[k]);
        }

        [OnDeserialized]
        void OnLoaded(StreamingContext context)
        {
            var cells = new List<int>();
            GameUlt.FromRuns(Runs, (k, i) => cells.Add(i));
            Data = cells.ToArray();
            m_arrTerrain = new TerrainDef[Data.Length];
            for (int k = 0; k < Data.Length; k++)
            {
                m_arrTerrain[k] = Names.Count > 0 ? TerrainMgr.Instance.GetTerraniDef(Names[Data[k]]) : null;
            }
        }

        /// <summary>Puts the loaded terrains' walk costs on the map's new walk grids.</summary>
        public void AfterLoad()
        {
            for (int k = 0; k < m_arrTerrain.Length; k++)
            {
                var def = m_arrTerrain[k];
                if (def != null && def.PathCost != 1)
                {
                    map.AddNodeWalkCost(k, def.PathCost - 1);
                }
            }
        }

        /// <summary>Years pass over the fallen school: the ground it changed goes back to its first terrain.</summary>
        public void RandomKillSchool()
        {
            foreach (var kv in new List<KeyValuePair<int, string>>(Changed))
            {
                if (World.RandomRate(0.5f))
                {
                    SetTerrain(kv.Key, TerrainMgr.Instance.GetTerraniDef(kv.Value));
                    Changed.Remove(kv.Key);
                }
            }
        }
    }
}
