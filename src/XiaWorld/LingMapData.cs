/*
 * Simulates a per-tile ling amount that decays, spreads from each tile to lower neighbours and is
 * drawn into a texture. AddLingSource marks tiles as sources with a fixed value and a decay
 * ceiling, and AddLing adjusts ordinary tiles. UpdateLQ advances through the grid a batch of keys
 * per call, running UpdateLingUnit on each. Spreading also feeds things and player disciples on
 * the receiving tile and subtracts what they absorb. GetSaveData and LoadSaveData save and restore
 * tile values, while the JSON serializer writes only the source id counter and the id-to-keys map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XiaWorld.SaveLoad;
using Newtonsoft.Json;

namespace XiaWorld
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LingMapData : SLClassDataAddion<SL_LingData>
    {
        public class LQData
        {
            /// <summary>
            /// Source tiles ignore AddLing and decay only while Value exceeds SValue.
            /// </summary>
            public bool issource;
            public float Value;
            /// <summary>
            /// Decay ceiling for source tiles. It stays 0 for other tiles loaded from a save.
            /// </summary>
            public float SValue;
        }

        private Map _map;
        public GridManagerEx<LQData> m_cLQ;
        [JsonProperty]
        private int mid;
        [JsonProperty]
        private Dictionary<int, List<int>> m_mapSource = new Dictionary<int, List<int>>();
        /// <summary>
        /// Ids of NPCs that have already absorbed ling during the current sweep. The list is
        /// cleared when a sweep finishes.
        /// </summary>
        private List<int> m_lisNpcGetLing = new List<int>();
        /// <summary>
        /// Set after the first complete sweep. From then on only lit tiles are redrawn, and in
        /// teach mode UpdateLQ stops running.
        /// </summary>
        private bool fristShow;
        /// <summary>
        /// Time accumulated since the current sweep began.
        /// </summary>
        private float m_fUpdateTime;
        /// <summary>
        /// Last key processed by UpdateLQ. -1 means the next call starts at key 0.
        /// </summary>
        private int curPoint = -1;
        /// <summary>
        /// Duration of the last complete sweep.
        /// </summary>
        private float m_fLastUpdateTime = 0.2f;
        /// <summary>
        /// Divides the coordinates of source keys in AddLingSource. At 1 the key is unchanged.
        /// </summary>
        private int scale = 1;

        private Map map
        {
            get
            {
                if (_map == null)
                {
                    _map = World.Instance.map;
                }
                return _map;
            }
        }

        public void Init(int w, int h)
        {
            m_cLQ = new GridManagerEx<LQData>();
        }

        public List<int> GetAllLing()
        {
            return m_cLQ.GetExistDataKeys();
        }

        public void Step(float dt)
        {
        }

        public float GetLing(int key)
        {
            LQData gridData = m_cLQ.GetGridData(key, null);
            if (gridData == null)
            {
                return 0f;
            }
            return gridData.Value;
        }

        /// <summary>
        /// Clears the source flag on the stored keys but keeps their Value, which then decays like
        /// any other tile. The id's entry stays in m_mapSource, and an unknown id throws
        /// KeyNotFoundException.
        /// </summary>
        public void RemoveLingSource(int id)
        {
            List<int> list = m_mapSource[id];
            for (int i = 0; i < list.Count; i++)
            {
                int key = list[i];
                LQData gridData = m_cLQ.GetGridData(key, null);
                gridData.issource = false;
            }
        }

        /// <summary>
        /// Has no effect on source tiles, which keep their assigned value.
        /// </summary>
        public void AddLing(int key, float v)
        {
            LQData gridData = m_cLQ.GetGridData(key, null);
            if (gridData == null)
            {
                gridData = new LQData();
                m_cLQ.SetGridData(key, gridData);
            }
            if (!gridData.issource)
            {
                gridData.Value += v;
            }
        }

        /// <summary>
        /// Registers the keys under a new id and sets each scaled tile's Value and SValue to value.
        /// A source therefore starts at its ceiling and does not decay unless something raises it
        /// above that.
        /// </summary>
        public int AddLingSource(List<int> keys, float value)
        {
            m_mapSource[++mid] = keys;
            for (int i = 0; i < keys.Count; i++)
            {
                int key = keys[i];
                GridMgr.Inst.Key2P(key, out int x, out int y);
                x /= scale;
                y /= scale;
                key = GridMgr.Inst.P2Key(x, y, false);
                LQData gridData = m_cLQ.GetGridData(key, null);
                if (gridData == null)
                {
                    gridData = new LQData();
                    m_cLQ.SetGridData(key, gridData);
                }
                gridData.Value = value;
                gridData.SValue = value;
                gridData.issource = true;
            }
            return mid;
        }

        /// <summary>
        /// Processes up to Count keys per call, continuing from curPoint. Example: with 10000 grid
        /// keys and Count 100, a full sweep takes 100 calls. At the end of a sweep the accumulated
        /// time moves to m_fLastUpdateTime, the NPC list is cleared so each disciple can absorb
        /// again, and the texture is applied.
        /// </summary>
        public void UpdateLQ(float dt, int Count = 100, bool justdraw = false)
        {
            if (GameMain.Instance.TeachMode && fristShow)
            {
                return;
            }
            m_fUpdateTime += dt;
            for (int i = 0; i < Count; i++)
            {
                curPoint++;
                if (curPoint >= GridMgr.Inst.GridCount)
                {
                    m_fLastUpdateTime = m_fUpdateTime;
                    m_fUpdateTime = 0f;
                    curPoint = -1;
                    break;
                }
                UpdateLingUnit(curPoint, false, 1f, justdraw);
            }
            if (curPoint == -1)
            {
                m_lisNpcGetLing.Clear();
                fristShow = true;
                MapRender.Instance.GetLingTex().Apply();
            }
        }

        /// <summary>
        /// Runs one update on every tile that currently has data. The keys are copied into an array
        /// first, so tiles created for neighbours by spreading are not visited in this pass.
        /// </summary>
        public void UpdateAll(bool justmake, float scale = 1f)
        {
            List<int> exist = m_cLQ.GetExistDataKeys();
            int[] keys = new int[exist.Count];
            exist.CopyTo(keys);
            foreach (int key in keys)
            {
                UpdateLingUnit(key, justmake);
            }
        }

        /// <summary>
        /// Unless justdraw is set, decays this tile and pushes ling to each neighbour whose surplus
        /// is lower. Unless justmake is set, receivers also feed things and disciples, and the
        /// tile's pixel is redrawn. The flow is added to the neighbour but not subtracted from this
        /// tile, which loses ling only through the decay step.
        /// </summary>
        private void UpdateLingUnit(int dkey, bool justmake = false, float scale = 1f, bool justdraw = false)
        {
            LQData gridData = m_cLQ.GetGridData(dkey, null);
            if (gridData == null)
            {
                return;
            }
            if (!justdraw)
            {
                if (!gridData.issource || gridData.SValue < gridData.Value)
                {
                    // Decay is 1 percent per update, with a floor of 0.1: 50 loses 0.5 and 5 loses
                    // 0.1.
                    gridData.Value -= Mathf.Max(0.1f, gridData.Value * 0.01f);
                    if (gridData.Value < 0f)
                    {
                        gridData.Value = 0f;
                    }
                }
                // Surplus is measured against the tile's LingAddion effect, faded in from its
                // creattime. Below 1 nothing spreads, and returning here also skips the pixel
                // update at the end for this tile.
                float surplus = gridData.Value - map.Effect.GetEffect(dkey, g_emMapEffectKind.LingAddion, 0f, true);
                if (surplus < 1f)
                {
                    return;
                }
                List<int> neighbor = GridMgr.Inst.GetNeighbor(dkey);
                for (int i = 0; i < neighbor.Count; i++)
                {
                    int nkey = neighbor[i];
                    LQData ndata = m_cLQ.GetGridData(nkey, null);
                    if (ndata == null)
                    {
                        ndata = new LQData();
                        m_cLQ.SetGridData(nkey, ndata);
                    }
                    float nsurplus = ndata.Value - map.Effect.GetEffect(nkey, g_emMapEffectKind.LingAddion, 0f, true);
                    // Only neighbours strictly lower in surplus receive flow.
                    if (nsurplus >= surplus)
                    {
                        continue;
                    }
                    float flow = 0f;
                    float diff = surplus - nsurplus;
                    // The flow grows with the difference. For example a difference of 3 moves
                    // 3/1.6 = 1.875. From 2 to 2.4 the curve rises from 0.2 to 4/5 = 0.8, so
                    // the steps meet at 2.
                    if (diff >= 15.6f)
                    {
                        // Example: a difference of 20 moves about 15.4. At 15.6 the flow steps
                        // from 9.75 to 12.
                        flow = diff / 1.3f;
                    }
                    else if (diff >= 2.4f)
                    {
                        flow = diff / 1.6f;
                    }
                    else if (diff >= 2f)
                    {
                        flow = Mathf.Pow(2f, diff * 5f - 10f) / 5f;
                    }
                    else if (diff >= 0.4f)
                    {
                        flow = 0.2f;
                    }
                    else
                    {
                        flow = 0f;
                    }
                    flow *= scale;
                    float attenuation = 0f;
                    float absorbed = 0f;
                    if (!justmake)
                    {
                        float nling = ndata.Value;
                        List<Thing> thingsAtGrid = map.Things.GetThingsAtGrid(nkey);
                        if (thingsAtGrid != null)
                        {
                            foreach (Thing thing in thingsAtGrid)
                            {
                                if (thing != null && thing.def != null && thing.AtG && thing.Attenuation > 0f && thing.Absorption > 0f && thing.Accommodate > 0f && thing.IsValid && thing.CheckWorkingAfterPutdown())
                                {
                                    attenuation += thing.Attenuation;
                                    if (nling > 0f)
                                    {
                                        // Each qualifying thing takes the larger of (nling - LingV
                                        // / Accommodate) and TempRate, scaled by Absorption *
                                        // 0.004 and capped at the ling still on the tile. It also
                                        // receives a share of the flow scaled by its Attenuation
                                        // and Absorption.
                                        float take = Mathf.Min(nling, Mathf.Max(nling - thing.LingV / thing.Accommodate, thing.TempRate) * thing.Absorption * 0.004f);
                                        nling -= take;
                                        absorbed += take;
                                        thing.AddLing(take);
                                    }
                                    thing.AddLing(flow * thing.Attenuation * thing.Absorption * 0.01f);
                                }
                            }
                        }
                        List<Npc> npcByKey = map.Things.GetNpcByKey(nkey);
                        if (npcByKey != null)
                        {
                            foreach (Npc npc in npcByKey)
                            {
                                // Each player disciple absorbs at most once per sweep, because its
                                // id stays in m_lisNpcGetLing until UpdateLQ finishes the sweep.
                                if (npc.IsPlayerThing && nling > 0f && npc.Rank == g_emNpcRank.Disciple && !npc.IsDeath && !npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_NOLING) && !m_lisNpcGetLing.Contains(npc.ID))
                                {
                                    m_lisNpcGetLing.Add(npc.ID);
                                    // Lerp clamps its factor, so the multiplier runs from 1 to 3
                                    // and is 2 at element power 0. Example: nling 40, power 0 and
                                    // LingAbsorbSpeed 1 give 40 * 2 / 40 * 4 = 8 taken from the
                                    // tile. The disciple gains 8 / 16 plus 0.02 percent of
                                    // MaxLing.
                                    float absorb = Mathf.Max(nling * Mathf.Lerp(1f, 3f, npc.map.GetElementPower(npc.Key, npc.PropertyMgr.Practice.Gong.ElementKind) / 4f + 0.5f) / 40f, 0f);
                                    absorb *= npc.GetProperty("LingAbsorbSpeed");
                                    absorb *= 4f;
                                    nling -= absorb;
                                    absorbed += absorb;
                                    npc.DynamicAddLing(absorb / 16f + npc.MaxLing * 0.0002f);
                                }
                            }
                        }
                        TerrainDef terrain = map.Terrain.GetTerrain(nkey);
                        if (terrain.Attenuation > 0f)
                        {
                            attenuation += terrain.Attenuation;
                        }
                    }
                    // Total attenuation from things and terrain reduces the incoming flow, down to
                    // nothing at 1 or more. Absorbed ling is subtracted, and the result is floored
                    // at 0.
                    ndata.Value = Mathf.Max(0f, ndata.Value + flow * Mathf.Max(1f - attenuation, 0f) - absorbed);
                }
            }
            // Before the first sweep finishes every tile is drawn; afterwards only tiles in light
            // are.
            if (!justmake && (!fristShow || map.IsInLight(dkey)))
            {
                float ling = map.GetLing(dkey);
                Color color = Color.clear;
                GridMgr.Inst.Key2P(dkey, out int x, out int y);
                // Alpha is capped at 200 / 500 = 0.4; a ling of 100 gives 0.2.
                color.a = Mathf.Min(200f, ling) / 500f;
                MapRender.Instance.GetLingTex().SetPixel(x, y, color);
            }
        }

        /// <summary>
        /// clear hides the ling tilemap; otherwise the texture is refreshed before the tilemap is
        /// shown.
        /// </summary>
        public void UpdateRender(bool clear = false)
        {
            if (clear)
            {
                MapRender.Instance.GetTilemap(g_emTileMapType.Ling).IsVisible = false;
            }
            else
            {
                MapRender.Instance.UpdateLingTex();
                MapRender.Instance.GetTilemap(g_emTileMapType.Ling).IsVisible = true;
            }
        }
        /// <summary>
        /// Writes every existing tile as key, Value and SValue, each truncated to int, and lists
        /// source keys separately.
        /// </summary>
        public override SL_LingData GetSaveData()
        {
            SL_LingData rs = new SL_LingData();
            rs.Size = map.Size;
            foreach (int key in m_cLQ.GetExistDataKeys())
            {
                LQData gridData = m_cLQ.GetGridData(key, null);
                if (gridData != null)
                {
                    if (gridData.issource)
                    {
                        rs.Source.Add(key);
                    }
                    rs.Value.Add(new int[3]
                    {
                        key,
                        (int)gridData.Value,
                        (int)gridData.SValue
                    });
                }
            }
            return rs;
        }

        /// <summary>
        /// Init replaces the grid, so earlier tiles are dropped. Tiles saved with ling 0 or less
        /// are not recreated, and values above 1500 are cut to 1500, so 2000 becomes 1500.
        /// </summary>
        public override void LoadSaveData(SL_LingData data)
        {
            Init(data.Size, data.Size);
            foreach (int[] entry in data.Value)
            {
                int ling = entry[1];
                int dkey = entry[0];
                if (ling <= 0)
                {
                    continue;
                }
                LQData gridData = new LQData();
                if (ling > 1500)
                {
                    ling = 1500;
                }
                gridData.Value = ling;
                if (data.Source.Contains(dkey))
                {
                    gridData.issource = true;
                }
                if (gridData.issource)
                {
                    // Source tiles keep their saved SValue from the entry's third field; without
                    // one, SValue falls back to min(value, 200).
                    if (entry.Length > 2)
                    {
                        gridData.SValue = entry[2];
                    }
                    else
                    {
                        gridData.SValue = Mathf.Min(ling, 200);
                    }
                }
                m_cLQ.SetGridData(dkey, gridData);
            }
        }

        /// <summary>
        /// Redraws every tile with justdraw, so loaded values are shown without any decay or
        /// spreading. The large Count lets one call cover the grid.
        /// </summary>
        public void AfterLoad()
        {
            UpdateLQ(0f, 9999999, true);
        }

        /// <summary>
        /// True only for tiles currently flagged as sources.
        /// </summary>
        public bool isLingStone(int key)
        {
            LQData gridData = m_cLQ.GetGridData(key, null);
            if (gridData == null)
            {
                return false;
            }
            return gridData.issource;
        }
    }
}
