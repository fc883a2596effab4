using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Effects by id (Resources "Effect/&lt;id&gt;"), placed at a position and given back to the
    /// RenderPool when their life runs out. Lives on MapRender's object.
    /// </summary>
    public class EffectPool : MonoBehaviour
    {
        public static EffectPool Instance { get; private set; }

        class Live
        {
            public GameObject Obj;
            public float Life;
        }

        List<Live> m_lisLive = new List<Live>();

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>With checkfog, an effect under the fog is kept hidden.</summary>
        public GameObject GetEffect(int id, Vector3 pos, float life, bool checkfog = true)
        {
            var go = RenderPool.Instance.Get("Effect/" + id);
            go.transform.position = pos;
            var map = World.Instance?.map;
            if (checkfog && map != null && map.IsInDark(World.Instance.Position2GridKey(pos)))
            {
                go.SetActive(false);
            }
            m_lisLive.Add(new Live { Obj = go, Life = life });
            return go;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            for (int i = m_lisLive.Count - 1; i >= 0; i--)
            {
                if ((m_lisLive[i].Life -= dt) <= 0f)
                {
                    RenderPool.Instance.Recycle(m_lisLive[i].Obj);
                    m_lisLive.RemoveAt(i);
                }
            }
        }

        public void Clear()
        {
            foreach (var l in m_lisLive)
            {
                RenderPool.Instance.Recycle(l.Obj);
            }
            m_lisLive.Clear();
        }
    }
}
