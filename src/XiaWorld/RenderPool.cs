using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Reusable view objects by name: a Resources prefab of that path when there is one, else an
    /// empty object of that name. Recycled ones wait inactive for the next Get.
    /// </summary>
    public class RenderPool
    {
        static RenderPool s_inst;

        public static RenderPool Instance => s_inst ?? (s_inst = new RenderPool());

        Dictionary<string, Stack<GameObject>> m_mapFree = new Dictionary<string, Stack<GameObject>>();
        List<GameObject> m_lisAll = new List<GameObject>();

        public GameObject Get(string path)
        {
            if (m_mapFree.TryGetValue(path, out var free))
            {
                while (free.Count > 0)
                {
                    var go = free.Pop();
                    if (go != null)
                    {
                        go.SetActive(true);
                        return go;
                    }
                }
            }
            var prefab = Resources.Load(path) as GameObject;
            var rs = prefab != null ? Object.Instantiate(prefab) : new GameObject(path);
            rs.name = path;
            m_lisAll.Add(rs);
            return rs;
        }

        public void Recycle(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            go.SetActive(false);
            if (!m_mapFree.TryGetValue(go.name, out var free))
            {
                free = new Stack<GameObject>();
                m_mapFree[go.name] = free;
            }
            free.Push(go);
        }

        /// <summary>Destroys every object it made.</summary>
        public void Destroy()
        {
            foreach (var go in m_lisAll)
            {
                if (go != null)
                {
                    Object.Destroy(go);
                }
            }
            m_lisAll.Clear();
            m_mapFree.Clear();
        }
    }
}
