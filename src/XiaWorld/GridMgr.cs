using System;
using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The square grid of the map. A cell's key is x + y * Size; key 0 (the corner cell) stands for
    /// "no cell", so it is never valid. A cell's centre is at world (x, y).
    /// </summary>
    public class GridMgr
    {
        public static GridMgr Inst { get; } = new GridMgr();

        public int Size { get; private set; }
        public int GridCount { get; private set; }

        // Offsets of g_emGridDir 1..8 (Up, UpRight, Right, DownRight, Down, DownLeft, Left, UpLeft).
        static readonly int[] s_dx = { 0, 0, 1, 1, 1, 0, -1, -1, -1 };
        static readonly int[] s_dy = { 0, 1, 1, 0, -1, -1, -1, 0, 1 };

        public void Init(int size)
        {
            Size = size;
            GridCount = size * size;
        }

        public void Clear()
        {
            Size = 0;
            GridCount = 0;
        }

        public bool KeyVaild(int key)
        {
            return key > 0 && key < GridCount;
        }

        bool InGrid(int x, int y)
        {
            return x >= 0 && y >= 0 && x < Size && y < Size && (x != 0 || y != 0);
        }

        /// <summary>
        /// With check off there is no bound test, so a coordinate off the grid wraps onto another
        /// row or gives a key outside the grid.
        /// </summary>
        public int P2Key(int x, int y, bool check = true)
        {
            if (check && !InGrid(x, y))
            {
                return 0;
            }
            return x + y * Size;
        }

        public void Key2P(int key, out int x, out int y)
        {
            x = Size > 0 ? key % Size : 0;
            y = Size > 0 ? key / Size : 0;
        }

        public int[] Key2P(int key)
        {
            Key2P(key, out int x, out int y);
            return new[] { x, y };
        }

        public Vector3 Grid2Postion(int key)
        {
            Key2P(key, out int x, out int y);
            return new Vector3(x, y, 0f);
        }

        public Vector3 Grid2Postion(int x, int y)
        {
            return new Vector3(x, y, 0f);
        }

        public int Postion2Key(Vector3 pos)
        {
            return P2Key(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y));
        }

        public int GetGrid(int x, int y, g_emGridDir dir)
        {
            int d = (int)dir;
            if (d < 1 || d > 8)
            {
                return P2Key(x, y);
            }
            return P2Key(x + s_dx[d], y + s_dy[d]);
        }

        public int sqrDistance(int a, int b)
        {
            Key2P(a, out int ax, out int ay);
            Key2P(b, out int bx, out int by);
            return (ax - bx) * (ax - bx) + (ay - by) * (ay - by);
        }

        /// <summary>The 8 cells around key.</summary>
        public List<int> GetNeighbor(int key)
        {
            var rs = GetAroundGrid(key, 1);
            rs.Remove(key);
            return rs;
        }

        public List<int> GetFourWay(int key)
        {
            Key2P(key, out int x, out int y);
            var rs = new List<int>(4);
            for (int d = 1; d <= 7; d += 2)
            {
                if (InGrid(x + s_dx[d], y + s_dy[d]))
                {
                    rs.Add(P2Key(x + s_dx[d], y + s_dy[d]));
                }
            }
            return rs;
        }

        /// <summary>The cells touching key on a side or a corner, key itself included.</summary>
        public List<int> GetSideNeighbor(int key)
        {
            return GetAroundGrid(key, 1);
        }

        /// <summary>The square of radius r around key, the centre included.</summary>
        public List<int> GetAroundGrid(int key, int r)
        {
            var rs = new List<int>((2 * r + 1) * (2 * r + 1));
            DoAroundKey(key, r, (i, k) => { rs.Add(k); return true; });
            return rs;
        }

        /// <summary>
        /// Visits the centre (index 0), then each ring outward up to radius r. The index counts
        /// every place of the square, off-grid ones too, so ring d holds indices (2d-1)^2 to
        /// (2d+1)^2-1; cells off the grid are not visited. The walk stops when fun returns false.
        /// </summary>
        public void DoAroundKey(int key, int r, Func<int, int, bool> fun)
        {
            Key2P(key, out int cx, out int cy);
            if (InGrid(cx, cy) && !fun(0, key))
            {
                return;
            }
            int index = 1;
            for (int d = 1; d <= r; d++)
            {
                // The ring is walked clockwise from its top-left corner, 8d places.
                int x = cx - d, y = cy + d;
                for (int side = 0; side < 4; side++)
                {
                    int dx = side == 0 ? 1 : side == 2 ? -1 : 0;
                    int dy = side == 1 ? -1 : side == 3 ? 1 : 0;
                    for (int s = 0; s < 2 * d; s++, index++)
                    {
                        if (InGrid(x, y) && !fun(index, x + y * Size))
                        {
                            return;
                        }
                        x += dx;
                        y += dy;
                    }
                }
            }
        }
    }
}
