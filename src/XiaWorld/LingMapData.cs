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
            public bool issource;
            public float Value;
            public float SValue;
        }

        private Map _map;
        public GridManagerEx<LQData> m_cLQ;
        [JsonProperty]
        private int mid;
        [JsonProperty]
        private Dictionary<int, List<int>> m_mapSource = new Dictionary<int, List<int>>();
        private List<int> m_lisNpcGetLing = new List<int>();
        private bool fristShow;
        private float m_fUpdateTime;
        private int curPoint = -1;
        private float m_fLastUpdateTime = 0.2f;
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

        public void RemoveLingSource(int id)
        {
            // Throws if the id was never registered. The tiles keep their Value but stop being
            // sources, so they decay afterwards.
            List<int> list = m_mapSource[id];
            for (int i = 0; i < list.Count; i++)
            {
                int num = list[i];
                LQData gridData = m_cLQ.GetGridData(num, null);
                gridData.issource = false;
            }
        }

        public void AddLing(int key, float v)
        {
            LQData gridData = m_cLQ.GetGridData(key, null);
            if (gridData == null)
            {
                gridData = new LQData();
                m_cLQ.SetGridData(key, gridData);
            }
            // Source tiles ignore added ling, so only the decay and source logic change them.
            if (!gridData.issource)
            {
                gridData.Value += v;
            }
        }

        public int AddLingSource(List<int> keys, float value)
        {
            m_mapSource[++mid] = keys;
            for (int i = 0; i < keys.Count; i++)
            {
                int num = keys[i];
                GridMgr.Inst.Key2P(num, out int x, out int y);
                // With scale 1 this maps the key to itself. Any other scale folds keys onto
                // coarser cells.
                x /= scale;
                y /= scale;
                num = GridMgr.Inst.P2Key(x, y, false);
                LQData gridData = m_cLQ.GetGridData(num, null);
                if (gridData == null)
                {
                    gridData = new LQData();
                    m_cLQ.SetGridData(num, gridData);
                }
                gridData.Value = value;
                gridData.SValue = value;
                gridData.issource = true;
            }
            return mid;
        }

        /// <summary>
        /// Processes Count tiles per call, going round the whole grid across frames. When a pass
        /// finishes, curPoint returns to -1, which resets the per-pass NPC absorb list and uploads
        /// the texture.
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

        public void UpdateAll(bool justmake, float scale = 1f)
        {
            List<int> exist = m_cLQ.GetExistDataKeys();
            int[] array = new int[exist.Count];
            exist.CopyTo(array);
            foreach (int key in array)
            {
                UpdateLingUnit(key, justmake);
            }
        }

        private void UpdateLingUnit(int dkey, bool justmake = false, float scale = 1f, bool justdraw = false)
        {
            LQData gridData = m_cLQ.GetGridData(dkey, null);
            if (gridData == null)
            {
                return;
            }
            if (!justdraw)
            {
                // Sources above their set value, and all ordinary tiles, decay by at least 0.1 or
                // 1% per step, floored at 0.
                if (!gridData.issource || gridData.SValue < gridData.Value)
                {
                    gridData.Value -= Mathf.Max(0.1f, gridData.Value * 0.01f);
                    if (gridData.Value < 0f)
                    {
                        gridData.Value = 0f;
                    }
                }
                // LingAddion raises the level a tile holds back. Energy flows only when the
                // surplus is at least 1, and only into neighbours with a lower surplus.
                float num = gridData.Value - map.Effect.GetEffect(dkey, g_emMapEffectKind.LingAddion, 0f, true);
                if (num < 1f)
                {
                    return;
                }
                List<int> neighbor = GridMgr.Inst.GetNeighbor(dkey);
                for (int i = 0; i < neighbor.Count; i++)
                {
                    int num2 = neighbor[i];
                    LQData gridData2 = m_cLQ.GetGridData(num2, null);
                    if (gridData2 == null)
                    {
                        gridData2 = new LQData();
                        m_cLQ.SetGridData(num2, gridData2);
                    }
                    float num3 = gridData2.Value - map.Effect.GetEffect(num2, g_emMapEffectKind.LingAddion, 0f, true);
                    if (num3 >= num)
                    {
                        continue;
                    }
                    float num4 = 0f;
                    float num5 = num - num3;
                    // The flow grows with the difference. For example a difference of 3 moves
                    // 3/1.6 = 1.875. From 2 to 2.4 the curve rises from 0.2 to 4/5 = 0.8, so
                    // the steps meet at 2.
                    if (num5 >= 15.6f)
                    {
                        num4 = num5 / 1.3f;
                    }
                    else if (num5 >= 2.4f)
                    {
                        num4 = num5 / 1.6f;
                    }
                    else if (num5 >= 2f)
                    {
                        num4 = Mathf.Pow(2f, num5 * 5f - 10f) / 5f;
                    }
                    else if (num5 >= 0.4f)
                    {
                        num4 = 0.2f;
                    }
                    else
                    {
                        num4 = 0f;
                    }
                    num4 *= scale;
                    float num6 = 0f;
                    float num7 = 0f;
                    if (!justmake)
                    {
                        float num8 = gridData2.Value;
                        List<Thing> thingsAtGrid = map.Things.GetThingsAtGrid(num2);
                        if (thingsAtGrid != null)
                        {
                            foreach (Thing item in thingsAtGrid)
                            {
                                if (item != null && item.def != null && item.AtG && item.Attenuation > 0f && item.Absorption > 0f && item.Accommodate > 0f && item.IsValid && item.CheckWorkingAfterPutdown())
                                {
                                    num6 += item.Attenuation;
                                    if (num8 > 0f)
                                    {
                                        // An object takes up to Absorption * 0.4% of the greater
                                        // of its remaining room and TempRate, and never more than
                                        // the tile currently holds.
                                        float num9 = Mathf.Min(num8, Mathf.Max(num8 - item.LingV / item.Accommodate, item.TempRate) * item.Absorption * 0.004f);
                                        num8 -= num9;
                                        num7 += num9;
                                        item.AddLing(num9);
                                    }
                                    item.AddLing(num4 * item.Attenuation * item.Absorption * 0.01f);
                                }
                            }
                        }
                        List<Npc> npcByKey = map.Things.GetNpcByKey(num2);
                        if (npcByKey != null)
                        {
                            foreach (Npc item2 in npcByKey)
                            {
                                // Each disciple absorbs at most once per full grid pass, because
                                // the ID list is cleared only when a pass completes.
                                if (item2.IsPlayerThing && num8 > 0f && item2.Rank == g_emNpcRank.Disciple && !item2.IsDeath && !item2.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_NOLING) && !m_lisNpcGetLing.Contains(item2.ID))
                                {
                                    m_lisNpcGetLing.Add(item2.ID);
                                    float num10 = Mathf.Max(num8 * Mathf.Lerp(1f, 3f, item2.map.GetElementPower(item2.Key, item2.PropertyMgr.Practice.Gong.ElementKind) / 4f + 0.5f) / 40f, 0f);
                                    num10 *= item2.GetProperty("LingAbsorbSpeed");
                                    num10 *= 4f;
                                    num8 -= num10;
                                    num7 += num10;
                                    item2.DynamicAddLing(num10 / 16f + (float)item2.MaxLing * 0.0002f);
                                }
                            }
                        }
                        TerrainDef terrain = map.Terrain.GetTerrain(num2);
                        if (terrain.Attenuation > 0f)
                        {
                            num6 += terrain.Attenuation;
                        }
                    }
                    // Attenuation from objects and terrain lowers the inflow; a total of 1 or more
                    // blocks it. What was absorbed is taken off afterwards, and the result never
                    // drops below 0.
                    gridData2.Value = Mathf.Max(0f, gridData2.Value + num4 * Mathf.Max(1f - num6, 0f) - num7);
                }
            }
            // After the first full pass, only lit tiles are redrawn. Alpha is capped at 200/500 =
            // 0.4.
            if (!justmake && (!fristShow || map.IsInLight(dkey)))
            {
                float ling = map.GetLing(dkey);
                Color color = Color.clear;
                GridMgr.Inst.Key2P(dkey, out int x, out int y);
                color.a = Mathf.Min(200f, ling) / 500f;
                MapRender.Instance.GetLingTex().SetPixel(x, y, color);
            }
        }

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
        public override SL_LingData GetSaveData()
        {
            SL_LingData sL_LingData = new SL_LingData();
            sL_LingData.Size = map.Size;
            foreach (int exist in m_cLQ.GetExistDataKeys())
            {
                LQData gridData = m_cLQ.GetGridData(exist, null);
                if (gridData != null)
                {
                    if (gridData.issource)
                    {
                        sL_LingData.Source.Add(exist);
                    }
                    // Values are saved truncated to ints, so fractional ling is lost on each save.
                    sL_LingData.Value.Add(new int[3]
                    {
                        exist,
                        (int)gridData.Value,
                        (int)gridData.SValue
                    });
                }
            }
            return sL_LingData;
        }

        public override void LoadSaveData(SL_LingData data)
        {
            Init(data.Size, data.Size);
            foreach (int[] val in data.Value)
            {
                int num = val[1];
                int dkey = val[0];
                // Tiles with zero ling are not restored, and values are capped at 1500 on load.
                if (num <= 0)
                {
                    continue;
                }
                LQData lQData = new LQData();
                if (num > 1500)
                {
                    num = 1500;
                }
                lQData.Value = num;
                if (data.Source.Contains(dkey))
                {
                    lQData.issource = true;
                }
                if (lQData.issource)
                {
                    // Source tiles keep their saved SValue from the entry's third field; without
                    // one, SValue falls back to min(value, 200).
                    if (val.Length > 2)
                    {
                        lQData.SValue = val[2];
                    }
                    else
                    {
                        lQData.SValue = Mathf.Min(num, 200);
                    }
                }
                m_cLQ.SetGridData(dkey, lQData);
            }
        }

        public void AfterLoad()
        {
            // Only redraws the texture over the whole grid. justdraw skips flow and decay.
            UpdateLQ(0f, 9999999, true);
        }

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
