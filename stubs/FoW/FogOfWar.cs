// Stand-in for the fog-of-war asset (FoW) as the game modified it: a behaviour that keeps a grid
// of cells, each fogged (dark, never opened) or open, and lit by a count of light sources. Its
// queries read that grid. Cells are addressed by (x, y) with 0 <= x < mapResolution.x and
// 0 <= y < mapResolution.y; a grid key maps to x = key % mapSize, y = key / mapSize. The stand-in
// draws nothing, so it makes no fog texture (MakeTex) and has no drawing thread (multithreaded).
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
        /// While set (and the fog enabled), the units open the fog around them.
        /// </summary>
        public bool Run;

        /// <summary>
        /// The fog the units open, the last one woken.
        /// </summary>
        public static FogOfWar current;

        private bool[] m_open = new bool[0];
        private int[] m_light = new int[0];

        /// <summary>
        /// Rebuilds the grid at mapResolution: every cell fogged, none lit.
        /// </summary>
        public void Reinitialize()
        {
            int count = Math.Max(0, mapResolution.x) * Math.Max(0, mapResolution.y);
            m_open = new bool[count];
            m_light = new int[count];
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

        private void Open(int x, int y, int source)
        {
            int i = Index(x, y);
            if (i < 0 || m_open[i])
            {
                return;
            }
            m_open[i] = true;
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
