/*
 * Builds a new map in stages. A working grid of TerrainMakeData, one entry per grid key, is filled
 * with soil and then reshaped by seeding, spreading, outlining and smoothing passes into a start
 * area, rivers, rock and ore veins, stone ground and soil types. Make drives the stages as a
 * coroutine, with each stage's work placed inside a WaitUntil predicate that returns true at once
 * and a loading tip set before it. Ore and rock positions are stored in a static dictionary that
 * the special-placement and spirit-source steps draw from. The finished grid is written into
 * map.Terrain, plants planned in a second grid are spawned, and then animals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    public class MapMaker
    {
        /// <summary>
        /// Map size in cells. Make sets it, and the random placement helpers use it as the
        /// exclusive-looking upper bound for x and y draws.
        /// </summary>
        private int Width;
        private int Height;
        /// <summary>
        /// Biome definition looked up by name in Make; MakeAnimals, MakeSpecials and MakePlant read
        /// their lists from it.
        /// </summary>
        private BiomeDef Biomedef;
        /// <summary>
        /// Working terrain grid, keyed like GridMgr.Inst. Every pass reads and mutates the
        /// TerrainMakeData objects in place, so changing a cell's terrain field is enough to change
        /// the map plan.
        /// </summary>
        private GridManagerEx<TerrainMakeData> MGDM;
        /// <summary>
        /// Plant plan keyed by grid cell; cells without a plant return null, and a later placement
        /// on the same cell overwrites the earlier one.
        /// </summary>
        private GridManagerEx<TerrainPlantData> MGDM_Plant;

        private TerrainDef soildef;
        private TerrainDef depthwater;
        private TerrainDef ddepthwater;
        private TerrainDef shallowwater;
        private TerrainDef mud;
        private TerrainDef fertilesoil;
        private TerrainDef lingsoil;
        private TerrainDef wetland;
        private TerrainDef stoneland;
        /// <summary>
        /// Abstract terrain entries that pair a thing name (Mine) with the ground to lay under it.
        /// They are stored in MGDM like ordinary terrain and turned into a plant thing plus ground
        /// when the grid is applied.
        /// </summary>
        private TerrainMineHelper RockBrown_stone;
        private TerrainMineHelper RockGray_stone;
        private TerrainMineHelper RockMarble_stone;
        private TerrainMineHelper RockLing;
        private TerrainMineHelper minebase_iron;
        private TerrainMineHelper minebase_coppern;
        private TerrainMineHelper minebase_silver;
        private TerrainMineHelper plantbase_grass;
        /// <summary>
        /// Brown, gray and marble rock helpers in that order. Make fills the slots, and index 0 is
        /// brown.
        /// </summary>
        private TerrainMineHelper[] stones = new TerrainMineHelper[3];
        public class TerrainMakeData
        {
            /// <summary>
            /// Grid key of the cell. Fill sets it, and CheckConNoBorn and GetCount(TerrainMakeData,
            /// ...) rely on it.
            /// </summary>
            public int key;
            public TerrainDef terrain;
        }
        public class TerrainPlantData
        {
            public int key;
            public string name;
            public float growpogress;
            public float harvestpogress;
        }

        //Save Terrion
        static Dictionary<string, List<int>> m_mapTempTerrainMap = new Dictionary<string, List<int>>();
        /// <summary>
        /// Names cataloged into m_mapTempTerrainMap. For mine helpers the Mine name is matched, for
        /// plain terrain the def Name.
        /// </summary>
        static List<string> saveTerrain = new List<string> { "RockBrown", "IronOre", "CopperOre", "SilverOre", "RockGray", "RockMarble" };
        //方向
        List<int> m_lisMineDir = new List<int>();
        //出生区域
        private List<int> m_bornSpace = new List<int>();
        public MapMaker()
        {
            m_mapTempTerrainMap.Clear();
        }
        /// <summary>
        /// Adds one left-to-right wandering path to m_lisMineDir. x mostly advances but steps back
        /// with about a 10% chance. y drifts by a random step whose range leans toward lower values
        /// in the upper half and toward higher values in the lower half, pulling the path toward
        /// the middle rows. Only keys that pass KeyVaild are kept, and a key can appear more than
        /// once.
        /// </summary>
        private void MakeMineDir(int fx = 2, int fy = 3)
        {
            int xoff = 0;
            // Start and end rows are drawn independently. endy is not used by the loop, which ends
            // only once x reaches Width.
            int yoff = World.RandomRange(0, Height);
            int endx = Width;
            int endy = World.RandomRange(0, Height);
            while (xoff < endx)
            {
                if (World.RandomRange(0, 100) < 10)
                {
                    xoff -= 1;
                }
                else
                {
                    xoff += 1;
                }

                if (yoff > (Height / 2))
                {
                    yoff += World.RandomRange(-fy, fx);
                }
                else
                {
                    yoff += World.RandomRange(-fx, fy);
                }
                int key = GridMgr.Inst.P2Key(xoff, yoff);
                if (GridMgr.Inst.KeyVaild(key))
                {
                    m_lisMineDir.Add(key);
                }
            }
        }
        public void Destroy()
        {
            m_mapTempTerrainMap.Clear();
        }
        /// <summary>
        /// Collects every cell from key 1 upward whose terrain is def into m_bornSpace, replacing
        /// the previous contents. When fill is given, those cells are also switched to fill.
        /// </summary>
        private void SaveBornSpace(TerrainDef def, TerrainDef fill)
        {
            m_bornSpace.Clear();
            for (int i = 1; i < GridMgr.Inst.GridCount; i++)
            {
                TerrainMakeData data = MGDM.GetGridData(i);
                if (data.terrain == def)
                {
                    m_bornSpace.Add(i);
                    if (fill != null)
                    {
                        data.terrain = fill;
                    }
                }
            }
        }
        /// <summary>
        /// Runs the whole generation as a coroutine. The caller must iterate it to completion,
        /// because the world only gets its map and the terrain only gets written as the stages run.
        /// With GameMain.Instance.TestMap set, only the start area and the final terrain write
        /// happen. With NoMonster set, generation ends after plants.
        /// </summary>
        public IEnumerator Make(string biomename, int w, int h, World world, Map map)
        {
            GameWatch.Instance.CoroutineTip = "混沌初开，乾坤始奠";
            Biomedef = BiomenMgr.Instance.GetBiomenDef(biomename);
            Width = w;
            Height = h;
            // Scale factor from width in 64-cell steps, at least 1. Width/64 is integer division,
            // so for example w = 256 gives 4 and w = 100 gives 1. The counts and strengths of most
            // later features grow with it.
            int SizeScale = Mathf.Max(1, Mathf.RoundToInt(Width / 64));
            map.World = world;
            world.map = map;
            map.Init(Biomedef);
            MGDM = new GridManagerEx<TerrainMakeData>();
            MGDM_Plant = new GridManagerEx<TerrainPlantData>();

            //类型
            soildef = TerrainMgr.Instance.GetTerraniDef("Soil");
            depthwater = TerrainMgr.Instance.GetTerraniDef("DepthWater");
            ddepthwater = TerrainMgr.Instance.GetTerraniDef("DepthDepthWater");
            shallowwater = TerrainMgr.Instance.GetTerraniDef("ShallowWater");
            mud = TerrainMgr.Instance.GetTerraniDef("Mud");
            fertilesoil = TerrainMgr.Instance.GetTerraniDef("FertileSoil");
            lingsoil = TerrainMgr.Instance.GetTerraniDef("LingSoil");
            wetland = TerrainMgr.Instance.GetTerraniDef("WetLand");
            stoneland = TerrainMgr.Instance.GetTerraniDef("StoneLand");


            RockBrown_stone = new TerrainMineHelper { Mine = "RockBrown", Ground = stoneland };
            RockGray_stone = new TerrainMineHelper { Mine = "RockGray", Ground = stoneland };
            RockMarble_stone = new TerrainMineHelper { Mine = "RockMarble", Ground = stoneland };
            RockLing = new TerrainMineHelper { Mine = "LingStne", Ground = lingsoil };
            stones[0] = RockBrown_stone;
            stones[1] = RockGray_stone;
            stones[2] = RockMarble_stone;
            minebase_iron = new TerrainMineHelper { Mine = "IronOre", Ground = stoneland };
            minebase_coppern = new TerrainMineHelper { Mine = "CopperOre", Ground = stoneland };
            minebase_silver = new TerrainMineHelper { Mine = "SilverOre", Ground = stoneland };

            // Three paths, so ore and rock lines have three corridors to follow.
            MakeMineDir();
            MakeMineDir();
            MakeMineDir();

            List<int> bornLine = new List<int>();

            //产生云雾
            GameWatch.Instance.CoroutineTip = "生成云雾";
            // The work runs inside the predicate, which returns true immediately. Each stage
            // therefore completes in one evaluation, and the coroutine yields between stages so
            // the tip set before each one can update.
            yield return new WaitUntil(() =>
            {
                // Every cell starts as soil with its own TerrainMakeData object. Later passes only
                // swap the terrain field.
                Fill(soildef);

                //出生点集
                int born = BornSpaceRandomFill(fertilesoil);

                // Grows the single seed: first a full ring of radius 2, then a sparser 20% ring of
                // radius 5, then smoothing that fills cells with 2 to 4 fertile neighbours.
                OutLine(fertilesoil, fertilesoil, 2, 100);
                OutLine(fertilesoil, fertilesoil, 5, 20);
                Optimize(fertilesoil, 2, 4, 1);

                // The core start area goes into map.BornSpace. One more radius-2 ring widens it,
                // and the second save keeps that wider set in m_bornSpace while turning all
                // fertile cells back to soil, so the start area ends as plain soil.
                SaveBornSpace(fertilesoil, null);
                map.BornSpace.AddRange(m_bornSpace);
                OutLine(fertilesoil, fertilesoil, 2, 100);
                SaveBornSpace(fertilesoil, soildef);
                foreach (int key in m_bornSpace)
                {
                    if (!map.BornSpace.Contains(key))
                    {
                        TerrainMakeData data = MGDM.GetGridData(key);
                        data.terrain = soildef;
                    }
                }
                // BornCenter is the original seed key returned by BornSpaceRandomFill.
                map.BornCenter = born;
                //不可出生点集
                for (int i = 0; i < 4; i++)
                {
                    // Each of the four edges gets one short segment, starting between 30% and 60%
                    // of GridMgr.Inst.Size and running 5 to 15 cells along that edge. These keys
                    // go into bornLine, which CheckConNoBorn keeps free of water, rock and ore.
                    int pos = World.RandomRange((int)(GridMgr.Inst.Size * 0.3f), (int)(GridMgr.Inst.Size * 0.6f));
                    for (int k = 0; k < World.RandomRange(5, 15); k++)
                    {
                        if (i == 0)
                        {
                            bornLine.Add(GridMgr.Inst.P2Key(0, pos + k));
                        }
                        if (i == 1)
                        {
                            bornLine.Add(GridMgr.Inst.P2Key(GridMgr.Inst.Size - 1, pos + k));
                        }
                        if (i == 2)
                        {
                            bornLine.Add(GridMgr.Inst.P2Key(pos + k, 0));
                        }
                        if (i == 3)
                        {
                            bornLine.Add(GridMgr.Inst.P2Key(pos + k, GridMgr.Inst.Size - 1));
                        }
                    }
                }
                return true;
            });
            if (!GameMain.Instance.TestMap)
            {
                //生成山川大地
                GameWatch.Instance.CoroutineTip = "生成山川";
                yield return new WaitUntil(() =>
                {
                    // A count of 20 is only the random seed count. expandcount, expandLv and the
                    // remaining arguments keep their defaults.
                    RandomAndExpand(fertilesoil, 20);
                    return true;
                });

                // Allows the natural soil types: soil, fertile soil and spirit soil.
                Func<MapMaker.TerrainMakeData, bool> CheckCon = (data) =>
                {
                    return data.terrain == soildef || data.terrain == fertilesoil || data.terrain == lingsoil;
                };
                // Like CheckCon but without spirit soil, and it also rejects cells in
                // map.BornSpace and bornLine. It keeps blocking features out of the start area and
                // the edge segments.
                Func<MapMaker.TerrainMakeData, bool> CheckConNoBorn = (data) =>
                {
                    return (data.terrain == soildef || data.terrain == fertilesoil) &&
                           !map.BornSpace.Contains(data.key) && !bornLine.Contains(data.key);
                };
                //生成河流
                GameWatch.Instance.CoroutineTip = "生成河流";
                yield return new WaitUntil(() =>
                {
                    // Rivers start as deepest-water blobs and are ringed outward: deep water, a
                    // wider shallow band that is then smoothed, extra shallow patches, and finally
                    // mud banks. Each ring only overwrites soil-type cells, so earlier water is
                    // kept.
                    RandomAndExpand(ddepthwater, SizeScale - 1, 2 * SizeScale - 1, 13 + 6 * SizeScale, 5, 3, CheckConNoBorn);
                    OutLine(ddepthwater, depthwater, 1, 100, 0, CheckCon);
                    OutLine(depthwater, depthwater, 1, 10 + 6 * SizeScale, 0, CheckConNoBorn);

                    OutLine(depthwater, shallowwater, 4, 50 + 12 * SizeScale, 0, CheckCon);
                    Optimize(shallowwater, 2, 6, 1, CheckCon);
                    RandomAndExpand(shallowwater, 3, 3, 20, 5, 3, CheckConNoBorn);
                    OutLine(shallowwater, mud, 4, 90, 0, CheckCon);
                    return true;
                });

                //生产矿
                GameWatch.Instance.CoroutineTip = "整理山脉";
                yield return new WaitUntil(() =>
                {
                    // Ore and rock veins are laid along the mine paths. The loop bounds that call
                    // World.RandomRange are redrawn on every iteration check.
                    for (int i = 0; i < World.RandomRange(SizeScale, SizeScale + 2); i++)
                    {
                        RandomLineFromMineDir(World.RandomRange(0, SizeScale), World.RandomRange(5 + SizeScale, 10 + SizeScale), minebase_iron, CheckConNoBorn);
                    }
                    for (int i = 0; i < 1 + SizeScale; i++)
                    {
                        RandomLineFromMineDir(World.RandomRange(0, 1), World.RandomRange(3 + SizeScale, 5 + SizeScale), minebase_coppern, CheckConNoBorn);
                    }
                    for (int i = 0; i < 1 + SizeScale; i++)
                    {
                        RandomLineFromMineDir(World.RandomRange(0, 1), World.RandomRange(3 + SizeScale, 5 + SizeScale), minebase_silver, CheckConNoBorn);
                    }
                    for (int i = 0; i < World.RandomRange(1, 3); i++)
                    {
                        RandomLineFromMineDir(World.RandomRange(0, 1), World.RandomRange(8, 16), stones[World.RandomRange(1, 3)], CheckConNoBorn);
                    }
                    for (int i = 1; i < World.RandomRange(1, 3); i++)
                    {
                        // Starts at i = 1, so only stones[1] and stones[2] can be used here,
                        // depending on the drawn bound.
                        RandomAndExpand(stones[i], World.RandomRange(0, 3), 3, 15 + 3 * SizeScale, 0, 3, CheckConNoBorn);
                    }

                    return true;
                });

                GameWatch.Instance.CoroutineTip = "埋下矿石";
                yield return new WaitUntil(() =>
                {
                    // Ore and brown-rock blobs are added, and each ore type and stone is then
                    // wrapped in brown rock. The final Optimize fills cells with 2 to 9 brown-rock
                    // neighbours to merge the rock into masses.
                    RandomAndExpand(minebase_iron, World.RandomRange(0, SizeScale + 1), World.RandomRange(1, SizeScale + 1), 13 + SizeScale * World.RandomRange(1, 4), 0, 3, CheckConNoBorn);
                    RandomAndExpand(minebase_coppern, World.RandomRange(0, SizeScale + 1), World.RandomRange(1, SizeScale + 1), 13 + SizeScale * World.RandomRange(1, 4), 0, 3, CheckConNoBorn);
                    RandomAndExpand(minebase_silver, World.RandomRange(0, SizeScale + 1), World.RandomRange(1, SizeScale + 1), 13 + SizeScale * World.RandomRange(1, 4), 0, 3, CheckConNoBorn);
                    RandomAndExpand(RockBrown_stone, World.RandomRange(2, SizeScale + 1), SizeScale + 1, 13 + SizeScale * 4, 0, 3, CheckConNoBorn);
                    for (int i = 1; i < 3; i++)
                    {
                        OutLine(stones[i], RockBrown_stone, 1, 50 + 12 * SizeScale, 0, CheckConNoBorn);
                    }
                    OutLine(minebase_iron, RockBrown_stone, 1, 50 + 12 * SizeScale, 0, CheckConNoBorn);
                    OutLine(minebase_coppern, RockBrown_stone, 1, 50 + 12 * SizeScale, 0, CheckConNoBorn);
                    OutLine(minebase_silver, RockBrown_stone, 1, 50 + 12 * SizeScale, 0, CheckConNoBorn);
                    OutLine(minebase_iron, RockBrown_stone, World.RandomRange(1, 2), 8 + 8 * SizeScale, 0, CheckConNoBorn);
                    OutLine(minebase_coppern, RockBrown_stone, World.RandomRange(1, 2), 8 + 8 * SizeScale, 0, CheckConNoBorn);
                    OutLine(minebase_silver, RockBrown_stone, World.RandomRange(1, 2), 8 + 8 * SizeScale, 0, CheckConNoBorn);
                    for (int i = 0; i < 3; i++)
                    {
                        OutLine(stones[i], RockBrown_stone, World.RandomRange(1, SizeScale), 8 + 8 * SizeScale, 0, CheckConNoBorn);
                    }
                    Optimize(RockBrown_stone, 2, 9, 1, CheckConNoBorn);
                    return true;
                });

                // Allows a cell unless it holds iron, copper, silver, brown or gray rock, or
                // marble outside map.BornSpace and bornLine. Because && binds tighter than ||, the
                // start-area checks apply only to the marble case.
                Func<MapMaker.TerrainMakeData, bool> CheckCon2 = (data) =>
                {
                    return !(data.terrain == minebase_iron || data.terrain == minebase_coppern || data.terrain == minebase_silver ||
                             data.terrain == RockBrown_stone || data.terrain == RockGray_stone || (data.terrain == RockMarble_stone &&
                            !map.BornSpace.Contains(data.key) && !bornLine.Contains(data.key)));
                };

                //气候
                GameWatch.Instance.CoroutineTip = "生成星辰日月";
                yield return new WaitUntil(() =>
                {
                    // Gives rock and ore a 30% ring of stone ground, then lightly spreads and
                    // smooths the stone ground over soil-type cells.
                    OutLine(RockBrown_stone, stoneland, 1, 30, 0, CheckCon2);
                    OutLine(minebase_iron, stoneland, 1, 30, 0, CheckCon2);
                    OutLine(minebase_silver, stoneland, 1, 30, 0, CheckCon2);
                    OutLine(minebase_coppern, stoneland, 1, 30, 0, CheckCon2);
                    OutLine(RockBrown_stone, stoneland, 1, 30, 0, CheckCon2);
                    OutLine(stoneland, stoneland, 1, 5, 0, CheckCon);
                    Optimize(stoneland, 2, 9, 1, CheckCon);
                    return true;
                });


                //土壤
                GameWatch.Instance.CoroutineTip = "生成大地土壤";
                yield return new WaitUntil(() =>
                {
                    // Spirit soil blobs go only on soil-type cells. They get a full wetland ring
                    // on any cell that is not spirit soil, a second 90% wetland ring, and then a
                    // light spread and smoothing.
                    RandomAndExpand(lingsoil, SizeScale, 6, 33, 5, 3, CheckCon);

                    OutLine(lingsoil, wetland, 1, 100, 0, (data) =>
                    {
                        return data.terrain != lingsoil;
                    });
                    OutLine(wetland, wetland, 1, 90, 0, (data) =>
                    {
                        return data.terrain != lingsoil;
                    });
                    OutLine(wetland, wetland, 1, 5, 0, CheckCon);
                    Optimize(wetland, 2, 9, 1, CheckCon);
                    OutLine(mud, mud, 1, 10, 0, CheckCon);
                    Optimize(mud, 2, 9, 1, CheckCon);

                    RandomAndExpand(mud, 5, 3, 20, 5, 3, CheckCon);
                    RandomAndExpand(fertilesoil, 5, 3, 20, 5, 3, CheckCon);
                    RandomAndExpand(wetland, 5, 3, 20, 5, 3, CheckCon);
                    // Fertile patches get a sparse radius-2 wetland fringe, and wetland is
                    // smoothed, both limited to plain soil cells.
                    OutLine(fertilesoil, wetland, 2, 2, 0, (data) =>
                    {
                        return data.terrain == soildef;
                    });
                    Optimize(wetland, 2, 9, 1, (data) =>
                    {
                        return data.terrain == soildef;
                    });
                    return true;
                });

                //灵脉
                GameWatch.Instance.CoroutineTip = "埋下灵脉";
                yield return new WaitUntil(() =>
                {
                    // Builds the position catalog used by MakeSpecials and MakeLingStone. It must
                    // run after all terrain passes that move ore and rock.
                    List<int> terkeys = MGDM.GetExistDataKeys();
                    foreach (int key in terkeys)
                    {
                        TerrainMakeData data = MGDM.GetGridData(key);
                        string name = data.terrain.Name;
                        if (data.terrain is TerrainMineHelper)
                            name = ((TerrainMineHelper)data.terrain).Mine;
                        if (!saveTerrain.Contains(name)) continue;
                        List<int> lis;
                        if (!m_mapTempTerrainMap.TryGetValue(name, out lis))
                        {
                            lis = new List<int>();
                            m_mapTempTerrainMap[name] = lis;
                        }
                        lis.Add(key);
                    }
                    return true;
                });

                //喝点染色水
                GameWatch.Instance.CoroutineTip = "喝杯水";
                // Runs outside a WaitUntil, before the spirit sources, so replacements act on the
                // cataloged cells. MakeLingStone still reads the same catalog lists.
                MakeSpecials(map);

                yield return new WaitUntil(() =>
                {
                    // SizeScale doubles as the spirit-source count.
                    MakeLingStone(SizeScale, map);
                    return true;
                });
            }

            GameWatch.Instance.CoroutineTip = "偷埋宝藏";
            yield return new WaitUntil(() =>
            {
                // Writes the plan into the map. Ordinary defs are set directly. Abstract defs are
                // cast to TerrainMineHelper, so any abstract def in the grid must be one. They
                // spawn their Mine name as a plant thing and lay Ground under it when Ground is
                // set.
                List<int> terkeys = MGDM.GetExistDataKeys();
                foreach (int key in terkeys)
                {
                    TerrainMakeData data = MGDM.GetGridData(key);
                    if (!data.terrain.Abstract)
                    {
                        map.Terrain.SetTerrain(key, data.terrain);
                    }
                    else
                    {
                        TerrainMineHelper hp = (TerrainMineHelper)data.terrain;
                        ThingMgr.Instance.AddPlantThing(key, hp.Mine, map);
                        if (hp.Ground != null)
                        {
                            map.Terrain.SetTerrain(key, hp.Ground);
                        }
                    }
                }
                return true;
            });

            if (GameMain.Instance.TestMap)
                yield break;

            GameWatch.Instance.CoroutineTip = "推演灵气流动";
            yield return new WaitUntil(() =>
            {
                // Runs the spirit simulation map.Size/2 times before plants are placed. MakePlant
                // reads map.Ling.GetLing and GetAllLing, so this must come first.
                for (int i = 0; i < map.Size / 2; i++)
                    map.Ling.UpdateAll(true, 2f);
                return true;
            });

            //放点初始草
            yield return MakePlant(map);

            if (GameMain.Instance.NoMonster)
                yield break;

            GameWatch.Instance.CoroutineTip = "推演星辰变化";
            yield return new WaitUntil(() =>
            {
                // A second, shorter simulation pass (map.Size/4 runs) happens only when monsters
                // are enabled, just before animals.
                for (int i = 0; i < map.Size / 4; i++)
                    map.Ling.UpdateAll(true, 5f);
                return true;
            });
            GameWatch.Instance.CoroutineTip = "可爱的动物";
            yield return MakeAnimals(map, SizeScale);

            yield break;
        }
        /// <summary>
        /// Spawns each biome animal about Count × SizeScale times at random cells, plus optional
        /// clusters around each spawn. Cells are tested against the animal's allowed terrain names,
        /// or ground-type terrain when none are listed, and abstract terrain and m_bornSpace cells
        /// are rejected.
        /// </summary>
        private IEnumerator MakeAnimals(Map map, float SizeScale)
        {
            if (Biomedef.Animals == null)
                yield break;

            foreach (var ani in Biomedef.Animals)
            {
                int tryTime = 0;
                for (int i = 0; i < ani.Count * SizeScale; i++)
                {
                    int key = 0;
                    key = World.RandomRange(1, GridMgr.Inst.GridCount);
                    MapMaker.TerrainMakeData data = MGDM.GetGridData(key);
                    // && binds tighter than ||, so this reads: wrong terrain name when names are
                    // listed, or non-ground terrain when none are listed, or an abstract cell, or
                    // a start-area cell.
                    if (ani.Terrains != null && !ani.Terrains.Contains(data.terrain.Name) ||
                        ani.Terrains == null && data.terrain.TerrainType != g_emTerrainType.Ground || data.terrain.Abstract || m_bornSpace.Contains(key))
                    {
                        tryTime += 1;
                        if (tryTime < 50)
                        {
                            // Retries the same spawn slot up to 50 consecutive times. After that
                            // the failing cell falls through, and the PathCost, helper and
                            // start-area checks below still decide whether an animal is placed.
                            i -= 1;
                            continue;
                        }
                    }
                    tryTime = 0;
                    // Impassable cells (PathCost 100 or more), mine helpers and start-area cells
                    // never get the centre animal. The cluster below still runs around the chosen
                    // key.
                    if (data.terrain.PathCost < 100 && !(data.terrain is TerrainMineHelper) && !m_bornSpace.Contains(key))
                    {
                        Npc npc = ThingMgr.Instance.AddNpc(ani.AnimalName, key, map, Fight.g_emFightCamp.None);
                    }
                    if (ani.ClusterRadius > 0)
                    {
                        List<int> arounds = GridMgr.Inst.GetAroundGrid(key, ani.ClusterRadius);
                        // Cluster size is ClusterCount scaled by a factor drawn between 0.5 and
                        // 1.1, redrawn on each loop check. Each member picks a random cell within
                        // ClusterRadius and is skipped without retry when that cell fails.
                        for (int k = 0; k < World.RandomRange(0.5f, 1.1f) * ani.ClusterCount; k++)
                        {
                            int rkey = arounds[World.RandomRange(0, arounds.Count)];
                            MapMaker.TerrainMakeData rdata = MGDM.GetGridData(rkey);
                            if (ani.Terrains != null && !ani.Terrains.Contains(rdata.terrain.Name) ||
                                ani.Terrains == null && rdata.terrain.TerrainType != g_emTerrainType.Ground || rdata.terrain.Abstract || m_bornSpace.Contains(rkey))
                            {
                                continue;
                            }
                            if (rdata.terrain.PathCost >= 100 || rdata.terrain is TerrainMineHelper)
                            {
                                continue;
                            }
                            Npc rnpc = ThingMgr.Instance.AddNpc(ani.AnimalName, rkey, map, Fight.g_emFightCamp.None);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Places count spirit sources, or 7 when count is 4, on cells drawn from cataloged ore and
        /// water lists. After the first pick, each new pick must be at least 64 cells from every
        /// earlier one (squared distance 4096) when count is 2 to 6. For example, SizeScale 4 gives
        /// 7 sources spaced at least 64 cells apart.
        /// </summary>
        private void MakeLingStone(int count, Map map)
        {
            int lingcount = count;
            if (lingcount == 4)
                lingcount = 7;
            // Indexed by the original count, not lingcount: entries 0 and 1 mean no spacing rule,
            // and 2 to 6 require 64 × 64 squared distance.
            float[] dis = new float[] { 0,0,64*64,64*64,64*64,64*64,64*64 };
            string[] lingsource = new string[] { "IronOre", "CopperOre", "SilverOre" ,"DepthWater", "DepthDepthWater" };
            int trytime = 0;
            List<int> ress = new List<int>();
            while (lingcount > 0)
            {
                string ter = lingsource[World.RandomRange(0, lingsource.Length)];
                List<int> locs;
                if (!m_mapTempTerrainMap.TryGetValue(ter, out locs))
                    continue;

                int key = locs[World.RandomRange(0, locs.Count)];
                bool repert = false;
                // After 100 rejected picks in a row the spacing and duplicate check is skipped,
                // and the next pick is accepted as is.
                if (trytime < 100)
                {
                    foreach (int i in ress)
                    {
                        if (i == key || GridMgr.Inst.sqrDistance(i, key) < dis[count])
                        {
                            repert = true;
                            break;
                        }
                    }
                    if (repert)
                    {
                        trytime += 1;
                        continue;
                    }
                }
                ress.Add(key);
                lingcount -= 1;
                trytime = 0;
            }
            foreach (int key in ress)
            {
                LingMapData lingData = map.Ling;
                List<int> keys = new List<int>();
                keys.Add(key);
                // Each source is a single-key list with strength 197.
                lingData.AddLingSource(keys, 197);
            }

        }
        /// <summary>
        /// Applies biome specials to cataloged cells by swapping their terrain for a new
        /// TerrainMineHelper named bio.Name that keeps the old Ground. The cast means the Source
        /// name must catalog mine-helper cells. Unknown types trigger GException.G_Assert(false).
        /// </summary>
        private void MakeSpecials(Map map)
        {
            if (Biomedef.Specials == null)
                return;
            for (int i = 0; i < Biomedef.Specials.Count; i++)
            {
                BiomeSpecialData bio = Biomedef.Specials[i];
                if (bio.Type == g_emBiomePlaceType.Replace)
                {
                    // Replace changes Param cells drawn at random from the Source list. The same
                    // cell can be drawn again, so fewer than Param distinct cells may change.
                    int count = bio.Param;
                    List<int> owenlocs;
                    if (!m_mapTempTerrainMap.TryGetValue(bio.Source, out owenlocs))
                        continue;
                    for (int j = 0; j < count; j++)
                    {
                        int key = owenlocs[World.RandomRange(0, owenlocs.Count)];
                        TerrainMakeData data = MGDM.GetGridData(key);
                        data.terrain = new TerrainMineHelper { Mine = bio.Name, Ground = ((TerrainMineHelper)data.terrain).Ground };
                    }
                }
                else if (bio.Type == g_emBiomePlaceType.RandomReplace)
                {
                    // RandomReplace gives every Source cell a Param per-thousand chance. For
                    // example, Param 25 becomes a rate of 0.025.
                    float per = bio.Param / 1000.0f;
                    List<int> owenlocs;
                    if (!m_mapTempTerrainMap.TryGetValue(bio.Source, out owenlocs))
                        continue;
                    for (int j = 0; j < owenlocs.Count; j++)
                    {
                        TerrainMakeData data = MGDM.GetGridData(owenlocs[j]);
                        if (World.RandomRate(per))
                        {
                            data.terrain = new TerrainMineHelper { Mine = bio.Name, Ground = ((TerrainMineHelper)data.terrain).Ground };
                        }
                    }
                }
                else
                    GException.G_Assert(false);
            }
        }
        /// <summary>
        /// Plans biome plants into MGDM_Plant and then spawns them in one pass. Random plants roll
        /// per cell, Cluster plants are put in two halves (random cells, then spirit cells), and
        /// later entries overwrite earlier ones on the same cell.
        /// </summary>
        private IEnumerator MakePlant(Map map)
        {
            //高级植物
            if (Biomedef.Plants == null)
                yield break;
            for (int i = 0; i < Biomedef.Plants.Count; i++)
            {
                BiomePlantData data = Biomedef.Plants[i];
                if (data.Type == g_emBiomePlaceType.Random)
                {
                    ThingDef plant = ThingMgr.Instance.GetDef(g_emThingType.Plant, data.PlantName);
                    GameWatch.Instance.CoroutineTip = "放点" + plant.ThingName;
                    yield return new WaitUntil(() =>
                    {
                        for (int j = 1; j < GridMgr.Inst.GridCount; j++)
                        {
                            TerrainMakeData mdata = MGDM.GetGridData(j);
                            // A cell qualifies when its terrain allows the plant's sow kind, its
                            // fertility is above FertilityMin, and its tags match SowPlaceTag.
                            if (!mdata.terrain.CheckVaild(plant.Plant.SowPlaceKind) || mdata.terrain.Fertility <= plant.Plant.FertilityMin
                                || !mdata.terrain.TagData.CheckTagString(plant.Plant.SowPlaceTag))
                                continue;
                            float ling = map.Ling.GetLing(j);
                            if (data.LoveLing == 0)
                                ling = 0;
                            float rate = World.RandomRange(0f, 1000f);
                            // The roll is out of 1000. For example, Param 5 on fertility 1 with no
                            // spirit gives 5 × 2 = 10, about a 1% chance per cell, and spirit adds
                            // 1% of the spirit value to the multiplier.
                            if (rate <= data.Param * (1 + mdata.terrain.Fertility + ling * 0.01f))
                            {
                                MGDM_Plant.SetGridData(j, new TerrainPlantData
                                {
                                    name = data.PlantName,
                                    growpogress = Mathf.Min(100 + ling / 5.0f, World.RandomRange(10 * mdata.terrain.Fertility, 100))
                                });
                            }
                        }
                        return true;
                    });
                }
                else if (data.Type == g_emBiomePlaceType.Cluster)
                {
                    ThingDef plant = ThingMgr.Instance.GetDef(g_emThingType.Plant, data.PlantName);
                    //放点多
                    GameWatch.Instance.CoroutineTip = "播种" + plant.ThingName;
                    yield return new WaitUntil(() =>
                    {
                        // Half of Param clusters go on random cells and half on cells from
                        // map.Ling.GetAllLing (the true flag), each stage under its own tip.
                        PutPlant(data.PlantName, (int)(data.Param / 2.0f), map);
                        return true;
                    });

                    GameWatch.Instance.CoroutineTip = plant.ThingName + "成长";
                    yield return new WaitUntil(() =>
                    {
                        PutPlant(data.PlantName, (int)(data.Param / 2.0f), map, true);
                        return true;
                    });
                }
                else if (data.Type == g_emBiomePlaceType.Replace)
                {
                    GException.G_Assert(false);
                }
            }
            GameWatch.Instance.CoroutineTip = "推演万物生长";
            yield return new WaitUntil(() =>
            {
                // Walks keys from high to low and skips key 0 and cells with no plan.
                for (int i = GridMgr.Inst.GridCount - 1; i > 0; i--)
                {
                    TerrainPlantData tdata = MGDM_Plant.GetGridData(i);
                    if (tdata == null)
                        continue;
                    ThingDef plant = ThingMgr.Instance.GetDef(g_emThingType.Plant, tdata.name);
                    // High plants on map.BornSpace cells are dropped in almost every case, so the
                    // start area stays mostly clear of them.
                    if (plant.Plant.Kind == g_emPlantKind.HighPlant && map.BornSpace.Contains(i) && World.RandomRange(0, 100) > 1)
                        continue;
                    // Created at key 0 and moved to cell i by SetPostion further down, after
                    // growth and glow are set.
                    PlantThing th = ThingMgr.Instance.AddPlantThing(0, tdata.name, map);

                    // Glow applies only to plants with a glow texture: about 5% of high plants, or
                    // about 30% of low plants on spirit soil. Each glowing plant also gets 100
                    // spirit.
                    if (!string.IsNullOrEmpty(th.def.Plant.GlowTexPath))
                    {
                        if (th.def.Plant.Kind == g_emPlantKind.HighPlant && World.RandomRate(0.05f))
                        {
                            th.GlowPlant = true;
                            th.AddLing(100);
                        }
                        if (th.def.Plant.Kind == g_emPlantKind.LowPlant && MGDM.GetGridData(i).terrain == lingsoil && World.RandomRate(0.3f))
                        {
                            th.GlowPlant = true;
                            th.AddLing(100);
                        }
                    }
                    th.GrowProgress = tdata.growpogress;
                    // About 90% of high plants start fully grown. Every plant at exactly 100 then
                    // gets harvest progress between 50 and 100.
                    if (th.def.Plant.Kind == g_emPlantKind.HighPlant && World.RandomRate(0.9f))
                    {
                        th.GrowProgress = 100;
                    }
                    if (th.GrowProgress == 100)
                    {
                        th.HarvestProgress = World.RandomRange(50f, 100f);
                    }
                    // Plants with harvest items can be made ripe. The draw runs from the planned
                    // progress up to 200, so a plan of 60 ripens whenever the draw passes 100,
                    // roughly 100 out of 140.
                    if (th.def.Harvest.HarvestItems != null && th.def.Harvest.HarvestItems.Count>0 && World.RandomRange(tdata.growpogress, 200) > 100)
                    {
                        th.GrowProgress = 100;
                        th.HarvestProgress = 100;
                    }
                    th.SetPostion(i);
                    th.UpdateSize(false);
                }
                return true;
            });
        }
        //插入到地块地图
        private void SetPlant(int key, string plant, float growpogress)
        {
            TerrainPlantData data = MGDM_Plant.GetGridData(key);
            if (data == null)
            {
                data = new TerrainPlantData();
                MGDM_Plant.SetGridData(key, data);
            }
            data.name = plant;
            data.growpogress = growpogress;
        }
        /// <summary>
        /// Puts ClusterCount wild clusters of one plant into the plan. The centre is a random cell,
        /// or a random spirit cell when l is true, and it retries up to 50 times in a row when the
        /// centre fails the sow checks. Each centre may spread to WildClusterRadius neighbours,
        /// with a random member count between the def's min and max.
        /// </summary>
        private void PutPlant(string name, int ClusterCount, Map map, bool l = false)
        {
            int tryTime = 0;
            ThingDef plant = ThingMgr.Instance.GetDef(g_emThingType.Plant, name);
            List<int> locs = map.Ling.GetAllLing();
            for (int i = 0; i < ClusterCount; i++)
            {
                int key = 0;
                if (l)
                {
                    key = locs[World.RandomRange(0, locs.Count)];
                }
                else {
                    key = World.RandomRange(1, GridMgr.Inst.GridCount);
                }
                MapMaker.TerrainMakeData data = MGDM.GetGridData(key);
                if (!data.terrain.CheckVaild(plant.Plant.SowPlaceKind) || data.terrain.Fertility <= plant.Plant.FertilityMin
                    || !data.terrain.TagData.CheckTagString(plant.Plant.SowPlaceTag))
                {
                    tryTime += 1;
                    if (tryTime < 50)
                    {
                        i -= 1;
                    }
                    continue;
                }
                tryTime = 0;
                //放点
                SetPlant(key, plant.Name, Mathf.Min(100, World.RandomRange(plant.Harvest.HarvestValueMin * 50 + 10 * data.terrain.Fertility, 100)));
                if (plant.Plant.WildClusterRadius > 0)
                {
                    List<int> arounds = GridMgr.Inst.GetAroundGrid(key, plant.Plant.WildClusterRadius);
                    for (int k = 0; k < World.RandomRange(plant.Plant.WildClusterSizeRangemin, plant.Plant.WildClusterSizeRangemax); k++)
                    {
                        int rkey = arounds[World.RandomRange(0, arounds.Count)];
                        MapMaker.TerrainMakeData rdata = MGDM.GetGridData(rkey);
                        // Cluster members only need fertility above 0, not FertilityMin. Their
                        // progress uses the centre cell's fertility, not their own.
                        if (!rdata.terrain.CheckVaild(plant.Plant.SowPlaceKind) || rdata.terrain.Fertility <= 0
                            || !rdata.terrain.TagData.CheckTagString(plant.Plant.SowPlaceTag))
                        {
                            continue;
                        }
                        //放点
                        SetPlant(rkey, plant.Name, Mathf.Min(100, World.RandomRange(plant.Harvest.HarvestValueMin * 50 + 10 * data.terrain.Fertility, 100)));
                    }
                }

            }
        }
        public void ApplyData()
        {
        }
        /// <summary>
        /// Lays size cells of def next to consecutive points of one mine path, starting at a random
        /// index and jumping to a new random index when the path runs out. Each step picks a random
        /// neighbour of the path cell, and con decides whether it changes. A 4% outline of width w
        /// then roughens the vein.
        /// </summary>
        private void RandomLineFromMineDir(int w, int size, TerrainDef def, Func<TerrainMakeData, bool> con = null)
        {
            int ind = World.RandomRange(0, m_lisMineDir.Count);
            for (int i = 0; i < size; i++)
            {
                if (ind >= m_lisMineDir.Count)
                {
                    ind = World.RandomRange(0, m_lisMineDir.Count);
                }
                int key = m_lisMineDir[ind];
                ind++;
                List<int> keys = GridMgr.Inst.GetNeighbor(key);
                key = keys[World.RandomRange(0, keys.Count)];
                TerrainMakeData data = MGDM.GetGridData(key);
                if (con == null || con(data))
                {
                    data.terrain = def;
                }
            }
            OutLine(def, def, w, 4, 0, con);
        }
        /// <summary>
        /// Walks a jittered line from a random start in a direction drawn from 1 to 7. On an
        /// invalid key it picks a new direction, and when con rejects a cell it stays put. The
        /// walked cells become def, get a 60% outline of width w, and are smoothed.
        /// </summary>
        private void RandomLine(int w, int size, TerrainDef def, Func<TerrainMakeData, bool> con = null)
        {
            List<int> result = new List<int>();
            int x = World.RandomRange(0, Width);
            int y = World.RandomRange(0, Height);
            result.Add(GridMgr.Inst.P2Key(x, y));
            int dir = World.RandomRange(1, 8);
            for (int i = 0; i < size; i++)
            {
                int key = GridMgr.Inst.GetGrid(x, y, (g_emGridDir)dir);
                int[] ps = GridMgr.Inst.Key2P(key);
                ps[0] += World.RandomRange(-1, 1);
                ps[1] += World.RandomRange(-1, 1);
                key = GridMgr.Inst.P2Key(ps[0], ps[1]);
                if (!MGDM.IsVaild(key))
                {
                    dir = World.RandomRange(1, 8);
                    continue;
                }
                TerrainMakeData data = MGDM.GetGridData(key);
                if (data != null && con != null && !con(data))
                    continue;

                result.Add(key);
                GridMgr.Inst.Key2P(key, out x, out y);
            }
            for (int i = 0; i < result.Count; i++)
            {
                TerrainMakeData data = MGDM.GetGridData(result[i]);
                data.terrain = def;
            }
            OutLine(def, def, w, 60, 0, con);
            Optimize(def, 3, 9, 1,con);
        }
        private void Fill(TerrainDef def)
        {
            // Starts at key 0, unlike most scans here, so every key gets a fresh data object with
            // its key field set. Later GetGridData lookups depend on this.
            for (int i = 0; i < GridMgr.Inst.GridCount; i++)
            {
                MGDM.SetGridData(i, new TerrainMakeData { terrain = def, key = i });
            }
        }
        /// <summary>
        /// Converts up to count random cells to v. Draws can repeat, and con can refuse a cell
        /// without a retry.
        /// </summary>
        private void RandomFill(TerrainDef v, int count, Func<TerrainMakeData, bool> con = null)
        {
            for (int i = 0; i < count; i++)
            {
                int rx = World.RandomRange(0, Width);
                int ry = World.RandomRange(0, Height);
                TerrainMakeData data = MGDM.GetGridData(rx, ry);
                if (con == null || con(data))
                    data.terrain = v;
            }
        }
        /// <summary>
        /// Seeds the start area at one cell with x between 40% and 70% of Width and y between 60%
        /// and 70% of Height, using integer tenths. For example, Width 256 gives x from 100 to 175.
        /// Returns that cell's key.
        /// </summary>
        private int BornSpaceRandomFill(TerrainDef v)
        {
            int rx = World.RandomRange(Width / 10 * 4, Width / 10 * 7);
            int ry = World.RandomRange(Height / 10 * 6, Height / 10 * 7);
            TerrainMakeData data = MGDM.GetGridData(rx, ry);
            data.terrain = v;
            return GridMgr.Inst.P2Key(rx, ry);
        }
        /// <summary>
        /// Seeds at least one random def cell and then runs expandcount spreading sweeps. In each
        /// sweep, every def cell with an expandLv percent roll converts all neighbours allowed by
        /// econ (con when econ is null). Sweeps change cells in place and alternate direction, so
        /// chains of spread reach toward higher keys on one sweep and lower keys on the next. A
        /// positive optimisedLv and optimisedcount are then passed to Optimize as its minimum and
        /// maximum neighbour counts.
        /// </summary>
        public void RandomAndExpand(TerrainDef def, int randomcount, int expandcount = 3, int expandLv = 30, int optimisedLv = 5, int optimisedcount = 3, Func<TerrainMakeData, bool> con = null,Func<TerrainMakeData, bool> econ = null)
        {
            if (econ == null)
                econ = con;

            randomcount = Mathf.Max(1, randomcount);
            RandomFill(def, randomcount, con);
            bool reverse = true;
            for (int i = 0; i < expandcount; i++)
            {
                if (reverse)
                {
                    for (int j = 0; j < GridMgr.Inst.GridCount; j++)
                    {
                        TerrainMakeData data = MGDM.GetGridData(j);
                        // RandomRange(0, 100) <= expandLv, so 100 spreads from every def cell and
                        // 0 still spreads on a zero roll.
                        if (data.terrain == def && World.RandomRange(0, 100) <= expandLv)
                        {
                            List<int> neins = GridMgr.Inst.GetNeighbor(j);
                            for (int k = 0; k < neins.Count; k++)
                            {
                                TerrainMakeData ndata = MGDM.GetGridData(neins[k]);
                                if (econ != null && !econ(ndata)) continue;
                                ndata.terrain = def;
                            }
                        }
                    }
                    reverse = false;
                }
                else
                {
                    for (int j = GridMgr.Inst.GridCount - 1; j >= 0; j--)
                    {
                        TerrainMakeData data = MGDM.GetGridData(j);
                        if (data.terrain == def && World.RandomRange(0, 100) <= expandLv)
                        {
                            List<int> neins = GridMgr.Inst.GetNeighbor(j);
                            for (int k = 0; k < neins.Count; k++)
                            {
                                TerrainMakeData ndata = MGDM.GetGridData(neins[k]);
                                if (econ != null && !econ(ndata)) continue;
                                ndata.terrain = def;
                            }
                        }
                    }
                    reverse = true;
                }
            }
            if (optimisedLv > 0)
                Optimize(def, optimisedLv, optimisedcount, 1, econ);

        }
        /// <summary>
        /// Smoothing: collects every cell (allowed by con) whose radius-1 neighbourhood holds
        /// between optimisedmin and optimisedmax def cells, then converts them all. Because
        /// conversion comes after the scan, counts reflect the state before the pass. maxcount
        /// repeats the whole pass.
        /// </summary>
        private void Optimize(TerrainDef def, int optimisedmin = 3, int optimisedmax = 9, int maxcount = 1, Func<TerrainMakeData, bool> con = null)
        {
            for (int t = 0; t < maxcount; t++)
            {
                bool reverse = true;
                List<int> keys = new List<int>();
                if (reverse)
                {
                    for (int j = 0; j < GridMgr.Inst.GridCount; j++)
                    {
                        TerrainMakeData data = MGDM.GetGridData(j);
                        int count = GetCount(j, 1, def);
                        if (count >= optimisedmin && count <= optimisedmax)
                        {
                            if (con == null || con(data))
                                keys.Add(j);
                        }
                    }
                    reverse = false;
                }
                else
                {
                    for (int j = GridMgr.Inst.GridCount - 1; j >= 0; j--)
                    {
                        TerrainMakeData data = MGDM.GetGridData(j);
                        int count = GetCount(j, 1, def);
                        if (count >= optimisedmin && count <= optimisedmax)
                        {
                            if (con == null || con(data))
                                keys.Add(j);
                        }
                    }
                    reverse = true;
                }
                for (int i = 0; i < keys.Count; i++)
                {
                    TerrainMakeData data = MGDM.GetGridData(keys[i]);
                    data.terrain = def;
                }
            }
        }
        /// <summary>
        /// Rings every def cell: first all def keys above 0 are listed, then each cell within
        /// radius w of them turns into line when an lv percent roll passes and con allows it.
        /// Listing first means cells turned into def by this call (when line is def) do not spread
        /// further within the same call.
        /// </summary>
        private void OutLine(TerrainDef def, TerrainDef line, int w = 1, int lv = 100, int maxcount = 0, Func<TerrainMakeData, bool> con = null)
        {
            List<int> locs = new List<int>();
            for (int i = GridMgr.Inst.GridCount - 1; i > 0; i--)
            {
                TerrainMakeData data = MGDM.GetGridData(i);
                if (data.terrain == def)
                {
                    locs.Add(i);
                }
            }
            for (int i = 0; i < locs.Count; i++)
            {
                GridMgr.Inst.DoAroundKey(locs[i], w, (index, node) =>
                {
                    if (World.RandomRange(0, 100) > lv)
                        return true;

                    TerrainMakeData deata = MGDM.GetGridData(node);
                    if (con == null || con(deata))
                    {
                        deata.terrain = line;
                        // maxcount is shared across all listed cells. The walk is ended only when
                        // it reaches exactly zero, so the default 0 goes negative and means no
                        // limit.
                        maxcount -= 1;
                        if (maxcount == 0)
                            return false;
                    }
                    return true;
                });
            }
        }
        private int GetCount(TerrainMakeData data, int r, TerrainDef def = null, Func<TerrainMakeData, bool> con = null)
        {
            return GetCount(data.key, r, def, con);
        }
        /// <summary>
        /// Counts cells within radius r of key that hold def (any terrain when def is null) and
        /// pass con. Optimize uses it with radius 1 as the neighbour count.
        /// </summary>
        private int GetCount(int key, int r, TerrainDef def = null, Func<TerrainMakeData, bool> con = null)
        {
            int count = 0;
            List<int> arounds = GridMgr.Inst.GetAroundGrid(key, r);
            for (int i = 0; i < arounds.Count; i++)
            {
                int id = arounds[i];
                TerrainMakeData data = MGDM.GetGridData(id);
                if (def == null || data.terrain == def)
                {
                    if (con == null || con(data))
                        count += 1;
                }
            }
            return count;
        }
    }
}
