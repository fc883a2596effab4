/*
 * Keeps, for each map tile, a set of effect values keyed by effect kind. Each value is made of a
 * base value, flat and percentage modifiers, a fade-in start time and a list of shared source
 * records. AddEffectSource walks the tiles around a key, computes a ring number for each, and
 * attaches one source object to every tile where the decayed value is still at least 0.5 in
 * magnitude. RemoveEffectSource repeats that walk with the stored parameters to detach the source.
 * The Set, Add and Get methods create or read a tile's entry on demand, and GetEffect and
 * GetEffectMax fold the sources and modifiers into one number through MapEffectData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    public class EffectMapData
    {
        /// <summary>
        /// One tile's data for one effect kind. The result is (base plus source contributions)
        /// times (1 + addp), plus addv.
        /// </summary>
        public class MapEffectData
        {
            /// <summary>
            /// Used whenever the caller passes 0 as bvalue, so GetValue and GetMaxValue cannot be
            /// asked to start from an explicit 0.
            /// </summary>
            public float basevalue;
            public float addv;
            public float addp;
            /// <summary>
            /// Start of the fade-in that GetValue applies when checktime is set. It is written only
            /// while the world is not loading.
            /// </summary>
            public float creattime;
            /// <summary>
            /// Source records are shared objects: the same instance sits in the list of every tile
            /// it reaches.
            /// </summary>
            public List<MapEffectSourceData> effectsource = new List<MapEffectSourceData>();

            /// <summary>
            /// Sums the sources, optionally only those in the same Room area as tkey, then applies
            /// the modifiers. Example: base 10, one source giving 2, addp 0.2 and addv 3 give 12 *
            /// 1.2 + 3 = 17.4.
            /// </summary>
            public float GetValue(int tkey, float bvalue = 0f, bool checkroom = true, bool checktime = false)
            {
                if (bvalue == 0f)
                {
                    bvalue = basevalue;
                }
                AreaBase areaBase = null;
                if (checkroom)
                {
                    // With checkroom set, a source counts only when CheckArea returns the same
                    // area object for its key as for tkey. Two null results also match.
                    areaBase = AreaMgr.Instance.CheckArea(tkey, "Room");
                }
                for (int i = 0; i < effectsource.Count; i++)
                {
                    if (effectsource[i] != null && (!checkroom || AreaMgr.Instance.CheckArea(effectsource[i].key, "Room") == areaBase))
                    {
                        bvalue += effectsource[i].GetValue(tkey);
                    }
                }
                if (checktime)
                {
                    // Mathf.Lerp clamps its factor to 0..1. The result therefore grows linearly
                    // from 0 when TolSecond equals creattime to the full value 3000 later. With
                    // 1500 elapsed, 17.4 becomes 8.7.
                    return (bvalue * (1f + addp) + addv) * Mathf.Lerp(0f, 1f, (World.Instance.TolSecond - creattime) / 3000f);
                }
                return bvalue * (1f + addp) + addv;
            }

            /// <summary>
            /// Works like GetValue, but takes the largest of the base and each same-room source
            /// value instead of adding them. It always applies the room filter and never the time
            /// factor. Example: base 4 and sources 6 and 9 give 9 before modifiers.
            /// </summary>
            public float GetMaxValue(int tkey, float bvalue = 0f)
            {
                if (bvalue == 0f)
                {
                    bvalue = basevalue;
                }
                AreaBase areaBase = AreaMgr.Instance.CheckArea(tkey, "Room");
                for (int i = 0; i < effectsource.Count; i++)
                {
                    AreaBase sourceArea = AreaMgr.Instance.CheckArea(effectsource[i].key, "Room");
                    if (sourceArea == areaBase)
                    {
                        bvalue = Mathf.Max(effectsource[i].GetValue(tkey), bvalue);
                    }
                }
                return bvalue * (1f + addp) + addv;
            }
        }

        /// <summary>
        /// Per tile, a dictionary from the effect kind cast to int to that kind's data. The writing
        /// methods create entries lazily.
        /// </summary>
        private GridManagerEx<Dictionary<int, MapEffectData>> GMDEffect;

        private Map map => World.Instance.map;

        public EffectMapData(int w, int h)
        {
            GMDEffect = new GridManagerEx<Dictionary<int, MapEffectData>>();
        }

        /// <summary>
        /// Returns null without touching any tile when value is 0 or maxR is not positive.
        /// Otherwise it builds one source record and registers it on the surrounding tiles through
        /// the callback below. Keep this footprint logic identical to RemoveEffectSource, which
        /// recomputes it from the stored fields.
        /// </summary>
        public MapEffectSourceData AddEffectSource(int key, g_emMapEffectKind kind, float value, float failing, int failr = 1, int maxR = 9999, float createtime = 0f)
        {
            if (value == 0f || maxR <= 0)
            {
                return null;
            }
            MapEffectSourceData source = new MapEffectSourceData
            {
                value = value,
                key = key,
                kind = kind,
                failing = failing,
                r = maxR,
                failr = failr
            };
            int ring = 0;
            // The callback returns false for tiles outside the footprint and true after attaching
            // the source.
            GridMgr.Inst.DoAroundKey(key, 50, delegate (int i, int node)
            {
                // Maps the index i to a ring number: i from 0 to 8 gives ring 1, 9 to 24 gives
                // ring 2, and 25 to 48 gives ring 3. The 0.1 nudge makes exact whole values, such
                // as those at i = 1 or 9, round up to the next ring.
                float rawRing = (Mathf.Sqrt(i) - 1f) / 2f;
                if (rawRing < 0f)
                {
                    rawRing = 0.1f;
                }
                else if (rawRing % 1f == 0f)
                {
                    rawRing += 0.1f;
                }
                ring = Mathf.CeilToInt(rawRing);
                float tileValue = value;
                if (ring >= failr)
                {
                    // From ring failr outward, the value is multiplied by failing once per ring.
                    // Example: value 10, failing 0.5 and failr 1 give 5, 2.5, 1.25 and 0.625 for
                    // rings 1 to 4. Ring 5 gives 0.3125, which is below 0.5 and is rejected.
                    tileValue = value * Mathf.Pow(failing, ring - failr + 1);
                }
                if (ring > maxR || (value > 0f && tileValue < 0.5f) || (value < 0f && tileValue > -0.5f))
                {
                    return false;
                }
                AddEffectSource(node, source, createtime);
                return true;
            });
            // realR keeps the ring of the last tile the callback saw, whether or not that tile was
            // accepted.
            source.realR = ring;
            return source;
        }

        /// <summary>
        /// Detaches the source from the tiles the matching AddEffectSource call reached. It
        /// recomputes the same rings from the source's stored key, value, r, failing and failr, so
        /// changing those fields after adding would make the two walks differ.
        /// </summary>
        public void RemoveEffectSource(MapEffectSourceData source)
        {
            int key = source.key;
            float value = source.value;
            int maxR = source.r;
            float failing = source.failing;
            int failr = source.failr;
            GridMgr.Inst.DoAroundKey(key, 50, delegate (int i, int node)
            {
                int ring = 0;
                float rawRing = (Mathf.Sqrt(i) - 1f) / 2f;
                if (rawRing < 0f)
                {
                    rawRing = 0.1f;
                }
                else if (rawRing % 1f == 0f)
                {
                    rawRing += 0.1f;
                }
                ring = Mathf.CeilToInt(rawRing);
                float tileValue = value;
                if (ring >= failr)
                {
                    tileValue = value * Mathf.Pow(failing, ring - failr + 1);
                }
                if (ring > maxR || (value > 0f && tileValue < 0.5f) || (value < 0f && tileValue > -0.5f))
                {
                    return false;
                }
                RemoveEffectSource(node, source);
                return true;
            });
        }

        /// <summary>
        /// Overwrites the base value, creating the tile's dictionary and kind entry if absent.
        /// AddEffectBase adds to the base instead.
        /// </summary>
        public void SetEffectBase(int key, g_emMapEffectKind kind, float value)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                gridData = new Dictionary<int, MapEffectData>();
                GMDEffect.SetGridData(key, gridData);
            }
            if (!gridData.TryGetValue((int)kind, out MapEffectData data))
            {
                data = new MapEffectData();
                gridData[(int)kind] = data;
            }
            data.basevalue = value;
        }

        /// <summary>
        /// Appends the shared source to one tile's list. Outside loading it also resets that tile's
        /// creattime, so each newly attached source restarts the fade-in that GetValue reads with
        /// checktime.
        /// </summary>
        private void AddEffectSource(int key, MapEffectSourceData source, float createtime = 0f)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                gridData = new Dictionary<int, MapEffectData>();
                GMDEffect.SetGridData(key, gridData);
            }
            if (!gridData.TryGetValue((int)source.kind, out MapEffectData data))
            {
                data = new MapEffectData();
                gridData[(int)source.kind] = data;
            }
            if (!WorldMgr.Instance.IsLoading)
            {
                data.creattime = createtime;
            }
            data.effectsource.Add(source);
        }

        private void RemoveEffectSource(int key, MapEffectSourceData source)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                return;
            }
            if (!gridData.TryGetValue((int)source.kind, out MapEffectData data))
            {
                return;
            }
            // List.Remove drops only the first matching reference. Tiles without an entry are
            // skipped silently.
            data.effectsource.Remove(source);
        }

        public void AddEffectBase(int key, g_emMapEffectKind kind, float value)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                gridData = new Dictionary<int, MapEffectData>();
                GMDEffect.SetGridData(key, gridData);
            }
            if (!gridData.TryGetValue((int)kind, out MapEffectData data))
            {
                data = new MapEffectData();
                gridData[(int)kind] = data;
            }
            data.basevalue += value;
        }

        public float GetEffectBase(int key, g_emMapEffectKind kind)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                return 0f;
            }
            if (!gridData.TryGetValue((int)kind, out MapEffectData data))
            {
                return 0f;
            }
            return data.basevalue;
        }

        /// <summary>
        /// With leave set, the same amounts are subtracted, so an enter call and a leave call with
        /// equal arguments cancel. Outside loading it also resets creattime.
        /// </summary>
        public void AddEffect(int key, g_emMapEffectKind kind, float addv = 0f, float addp = 0f, bool leave = false, float createtime = 0f)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                gridData = new Dictionary<int, MapEffectData>();
                GMDEffect.SetGridData(key, gridData);
            }
            if (!gridData.TryGetValue((int)kind, out MapEffectData data))
            {
                data = new MapEffectData();
                gridData[(int)kind] = data;
            }
            if (!leave)
            {
                data.addv += addv;
                data.addp += addp;
            }
            else
            {
                data.addv -= addv;
                data.addp -= addp;
            }
            if (!WorldMgr.Instance.IsLoading)
            {
                data.creattime = createtime;
            }
        }

        public MapEffectData GetEffectData(int key, g_emMapEffectKind kind)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                return null;
            }
            if (!gridData.TryGetValue((int)kind, out MapEffectData data))
            {
                return null;
            }
            return data;
        }

        /// <summary>
        /// Returns bvalue unchanged when the tile or kind has no entry. Otherwise GetValue replaces
        /// a bvalue of 0 with the stored base.
        /// </summary>
        public float GetEffect(int key, g_emMapEffectKind kind, float bvalue = 0f, bool checktime = false)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                return bvalue;
            }
            if (!gridData.TryGetValue((int)kind, out MapEffectData data) || data == null)
            {
                return bvalue;
            }
            bool checkroom = true;
            // LingAddion, Ling and any kind at or past End skip the room filter, so every source
            // on the tile counts regardless of area.
            if (kind == g_emMapEffectKind.LingAddion || kind == g_emMapEffectKind.Ling || kind >= g_emMapEffectKind.End)
            {
                checkroom = false;
            }
            return data.GetValue(key, bvalue, checkroom, checktime);
        }

        /// <summary>
        /// Returns bvalue when there is no entry; otherwise returns the maximum-based value from
        /// GetMaxValue.
        /// </summary>
        public float GetEffectMax(int key, g_emMapEffectKind kind, float bvalue = 0f)
        {
            Dictionary<int, MapEffectData> gridData = GMDEffect.GetGridData(key, null);
            if (gridData == null)
            {
                return bvalue;
            }
            if (!gridData.TryGetValue((int)kind, out MapEffectData data))
            {
                return bvalue;
            }
            return data.GetMaxValue(key, bvalue);
        }
    }
}
