using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The map's view: the tilemaps (terrain, and one a g_emTileMapType) under Tilemaps, whose
    /// origin puts cell (x, y) around world (x, y); the ling texture; the fog; the LineView; the
    /// lightning strikes and cranes in flight. It keeps their state and draws nothing. Made on
    /// first use, with the EffectPool on the same object.
    /// </summary>
    public class MapRender : MonoBehaviour
    {
        public class StrikeData
        {
            public Vector3 Begin, End;
            public int Count;
            public float Complex, Life;
        }

        static MapRender s_inst;

        public static MapRender Instance
        {
            get
            {
                if (s_inst == null)
                {
                    new GameObject("MapRender").AddComponent<MapRender>();
                }
                return s_inst;
            }
        }

        public GameObject Tilemaps;
        public FoW.FogOfWar Fog;
        public LineView LineView;
        public List<StrikeData> Strikes = new List<StrikeData>();
        public List<Transform> XianHe = new List<Transform>();
        /// <summary>The rain the view shows (0..1), eased toward the weather's by WeatherMapData.Update.</summary>
        public float Rain;
        /// <summary>The snow cover the view shows (0..1), from SnowData.</summary>
        public float Snow;

        Dictionary<g_emTileMapType, Tilemap> m_mapTilemaps = new Dictionary<g_emTileMapType, Tilemap>();
        Tilemap m_cTerrain;
        Texture2D m_texLing;
        List<string> m_lisTerrainNames = new List<string>();
        int m_iSize;

        void Awake()
        {
            s_inst = this;
            Tilemaps = new GameObject("Tilemaps");
            Tilemaps.transform.SetParent(transform);
            Tilemaps.transform.position = new Vector3(-0.5f, -0.5f, 0f);
            m_cTerrain = NewTilemap("Terrain");
            m_mapTilemaps[g_emTileMapType.Ling] = NewTilemap("Ling");
            m_mapTilemaps[g_emTileMapType.Ling].gameObject.AddComponent<LingShowHelper>();
            m_mapTilemaps[g_emTileMapType.PathObs] = NewTilemap("PathObs");

            var fog = new GameObject("Fog");
            fog.transform.SetParent(transform);
            Fog = fog.AddComponent<FoW.FogOfWar>();
            Fog.OnOpenFog = (key, source) => GlobleEvent.Instance.FireEvent(g_emGlobleEventType.OpenFog, key, source);

            var lv = new GameObject("LineView");
            lv.transform.SetParent(transform);
            var temp = new GameObject("TempLine", typeof(LineRenderer));
            temp.transform.SetParent(lv.transform);
            temp.SetActive(false);
            LineView = lv.AddComponent<LineView>();
            LineView.TempLine = temp;

            gameObject.AddComponent<EffectPool>();
        }

        Tilemap NewTilemap(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(Tilemaps.transform);
            go.transform.localPosition = Vector3.zero;
            return go.AddComponent<Tilemap>();
        }

        void OnDestroy()
        {
            if (s_inst == this)
            {
                s_inst = null;
            }
        }

        /// <summary>Sizes the tilemaps and the ling texture for a map; the ling overlay starts hidden.</summary>
        public void Init(BiomeDef biome, int size)
        {
            m_iSize = size;
            m_cTerrain.ClearMap();
            m_cTerrain.MaxGridX = m_cTerrain.MaxGridY = size - 1;
            m_cTerrain.AllowPaintingOutOfBounds = false;
            var obs = m_mapTilemaps[g_emTileMapType.PathObs];
            obs.ClearMap();
            obs.MaxGridX = obs.MaxGridY = size - 1;
            obs.AllowPaintingOutOfBounds = false;
            var ling = m_mapTilemaps[g_emTileMapType.Ling].GetComponent<LingShowHelper>();
            ling.Init(size, false, true);
            m_texLing = new Texture2D(size, size);
            m_texLing.SetPixels(new Color[size * size]);
            ling.SetTex(m_texLing);
            Strikes.Clear();
            gameObject.name = "MapRender " + (biome != null ? biome.Name : "");
        }

        /// <summary>Sets every cell's terrain tile (its tile id is the terrain's place in a name list).</summary>
        public void DrawTerrain(Map map, TerrainData terrain)
        {
            if (GameMain.Instance != null && GameMain.Instance.NoTilemap)
            {
                return;
            }
            for (int k = 0; k < m_iSize * m_iSize; k++)
            {
                var def = terrain.GetTerrain(k);
                if (def == null)
                {
                    continue;
                }
                int id = m_lisTerrainNames.IndexOf(def.Name);
                if (id < 0)
                {
                    id = m_lisTerrainNames.Count;
                    m_lisTerrainNames.Add(def.Name);
                }
                GridMgr.Inst.Key2P(k, out int x, out int y);
                m_cTerrain.SetTileData(x, y, id, 0, 0);
            }
            m_cTerrain.UpdateMesh();
        }

        public Tilemap GetTilemap(g_emTileMapType type)
        {
            return m_mapTilemaps[type];
        }

        public void SetTileData(g_emTileMapType type, int key, int brush, int tile)
        {
            GridMgr.Inst.Key2P(key, out int x, out int y);
            m_mapTilemaps[type].SetTileData(x, y, tile, brush, 0);
        }

        public Texture2D GetLingTex()
        {
            return m_texLing;
        }

        public void UpdateLingTex()
        {
            m_texLing.Apply();
            m_mapTilemaps[g_emTileMapType.Ling].GetComponent<LingShowHelper>().SetTex(m_texLing);
        }

        /// <summary>A bolt from begin (from the sky above end when null) to end, shown for half a second.</summary>
        public void Strike(Vector3? begin, Vector3 end, int count, float complex)
        {
            Strikes.Add(new StrikeData { Begin = begin ?? end + new Vector3(0f, 30f, 0f), End = end, Count = count, Complex = complex, Life = 0.5f });
        }

        public void Strike(int key, int count, float complex)
        {
            Strike(null, GridMgr.Inst.Grid2Postion(key), count, complex);
        }

        /// <summary>A crane flies across the map from its left edge to its right one.</summary>
        public void AddXianHe()
        {
            var he = new GameObject("XianHe").transform;
            he.SetParent(transform);
            he.position = new Vector3(-10f, Random.Range(0f, m_iSize), -1f);
            XianHe.Add(he);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            Strikes.RemoveAll(s => (s.Life -= dt) <= 0f);
            for (int i = XianHe.Count - 1; i >= 0; i--)
            {
                var he = XianHe[i];
                he.position += new Vector3(3f * dt, 0f, 0f);
                if (he.position.x > m_iSize + 10f)
                {
                    XianHe.RemoveAt(i);
                    Object.Destroy(he.gameObject);
                }
            }
        }

        public void Destroy()
        {
            Object.Destroy(gameObject);
            s_inst = null;
        }
    }
}
