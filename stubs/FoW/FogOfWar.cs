// Stand-in for the fog-of-war asset (FoW) as the game modified it: a behaviour that keeps a grid
// of cells, each fogged (dark, never opened) or open, and lit by a count of light sources. Its
// queries read that grid. Cells are addressed by (x, y) with 0 <= x < mapResolution.x and
// 0 <= y < mapResolution.y; a grid key maps to x = key % mapSize, y = key / mapSize. The stand-in
// draws nothing: MakeTex fills a Texture2D from the grid (fog alpha 1 on dark cells, 0.5 on open
// ones, 0 on lit ones) and works on the main thread whatever multithreaded says.
using System;
using UnityEngine;

namespace FoW
{
    public class FogOfWar : MonoBehaviour
    {
        /// <summary>
        /// When set, opening a fogged cell calls OnOpenFog(key, source); source is 0 for Unfog and
        /// 1 for Lightfog.
        /// </summary>
        public bool bSendMessage;
        public Action<int, int> OnOpenFog;

        public int mapSize;
        public Vector2i mapResolution;
        public Vector2 mapOffset;
        public Func<float> FuncGetTime;
        public float FreezeTime;
        public bool multithreaded;

        /// <summary>
        /// While set and enabled, the fog texture is rebuilt in Update after the grid changed.
        /// </summary>
        public bool Run;

        /// <summary>
        /// The fog texture MakeTex fills, one pixel a cell.
        /// </summary>
        public Texture2D texture;

        /// <summary>
        /// The fog the units open, the last one woken.
        /// </summary>
        public static FogOfWar current;

        private bool[] m_open = new bool[0];
        private int[] m_light = new int[0];
        private bool m_changed;

        /// <summary>
        /// Rebuilds the grid at mapResolution: every cell fogged, none lit.
        /// </summary>
        public void Reinitialize()
        {
            int count = Math.Max(0, mapResolution.x) * Math.Max(0, mapResolution.y);
            m_open = new bool[count];
            m_light = new int[count];
            m_changed = true;
        }

        public void Unfog(int x, int y)
        {
            Open(x, y, 0);
        }

        /// <summary>
        /// Adds a light source to the cell, which also opens it.
        /// </summary>
        public void Lightfog(int x, int y)
        {
            int i = Index(x, y);
            if (i < 0)
            {
                return;
            }
            m_light[i]++;
            m_changed = true;
            Open(x, y, 1);
        }

        /// <summary>
        /// Takes one light source off the cell; it stays open.
        /// </summary>
        public void UnLightfog(int x, int y)
        {
            int i = Index(x, y);
            if (i < 0 || m_light[i] == 0)
            {
                return;
            }
            m_light[i]--;
            m_changed = true;
        }

        /// <summary>
        /// True when the cell of the key is still fogged (a key off the grid counts as fogged).
        /// </summary>
        public bool IsInDrak(int key)
        {
            int i = KeyIndex(key);
            return i < 0 || !m_open[i];
        }

        public bool IsInLight(int key)
        {
            int i = KeyIndex(key);
            return i >= 0 && m_light[i] > 0;
        }

        public void MakeTex()
        {
            int w = Math.Max(1, mapResolution.x);
            int h = Math.Max(1, mapResolution.y);
            if (texture == null || texture.width != w || texture.height != h)
            {
                texture = new Texture2D(w, h);
            }
            Color[] pixels = new Color[w * h];
            for (int i = 0; i < pixels.Length; i++)
            {
                float alpha = 1f;
                if (i < m_open.Length && m_open[i])
                {
                    alpha = m_light[i] > 0 ? 0f : 0.5f;
                }
                pixels[i] = new Color(0f, 0f, 0f, alpha);
            }
            texture.SetPixels(pixels);
            texture.Apply();
            m_changed = false;
        }

        private void Awake()
        {
            current = this;
        }

        private void OnDestroy()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>
        /// Opens every cell within radius (in cells) of a world position; cell size is
        /// mapSize / mapResolution and mapOffset is the world position of the grid's centre.
        /// </summary>
        public void UnfogAround(Vector3 position, float radius)
        {
            if (mapSize <= 0)
            {
                return;
            }
            float cx = (position.x - mapOffset.x) * mapResolution.x / mapSize + mapResolution.x * 0.5f;
            float cy = (position.y - mapOffset.y) * mapResolution.y / mapSize + mapResolution.y * 0.5f;
            int r = Mathf.CeilToInt(radius);
            int x0 = Mathf.FloorToInt(cx);
            int y0 = Mathf.FloorToInt(cy);
            for (int y = y0 - r; y <= y0 + r; y++)
            {
                for (int x = x0 - r; x <= x0 + r; x++)
                {
                    float dx = x + 0.5f - cx;
                    float dy = y + 0.5f - cy;
                    if (dx * dx + dy * dy <= radius * radius)
                    {
                        Open(x, y, 0);
                    }
                }
            }
        }

        private void Update()
        {
            if (Run && m_changed)
            {
                MakeTex();
            }
        }

        private void Open(int x, int y, int source)
        {
            int i = Index(x, y);
            if (i < 0 || m_open[i])
            {
                return;
            }
            m_open[i] = true;
            m_changed = true;
            if (bSendMessage && OnOpenFog != null)
            {
                OnOpenFog(y * mapSize + x, source);
            }
        }

        private int Index(int x, int y)
        {
            int i = y * mapResolution.x + x;
            if (x < 0 || y < 0 || x >= mapResolution.x || y >= mapResolution.y || i >= m_open.Length)
            {
                return -1;
            }
            return i;
        }

        private int KeyIndex(int key)
        {
            if (mapSize <= 0 || key < 0)
            {
                return -1;
            }
            return Index(key % mapSize, key / mapSize);
        }
    }
}
