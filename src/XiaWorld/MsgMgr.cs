using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>
    /// The world's message feed. AddMsg makes a message from Settings/Msg.txt (id|text, {0} = the
    /// thing's name, {1} = the other's) placed at the key (bykey) or at the thing; Msgs holds the
    /// messages on show, newest last; Render ages them out (alert ones last longer).
    /// </summary>
    public class MsgMgr : IManagerModule
    {
        public class MsgData
        {
            public string Text;
            public int Key;
            public float Life;
        }

        const int MaxMsg = 20;

        public static MsgMgr Instance { get; private set; }

        public readonly List<MsgData> Msgs = new List<MsgData>();
        readonly Dictionary<int, string> m_mapTexts = new Dictionary<int, string>();

        public override void Init()
        {
            Instance = this;
            foreach (string line in GFileUtil.ReadTXT("Settings/Msg.txt", false).Split('\n'))
            {
                string[] f = line.Trim().Split('|');
                if (f.Length >= 2 && int.TryParse(f[0], out int id))
                    m_mapTexts[id] = f[1];
            }
        }

        public MsgData AddMsg(int id, Thing thing, Thing other, int key, bool alert, bool bykey)
        {
            string fmt = m_mapTexts.TryGetValue(id, out string t) ? t : "消息" + id;
            var msg = new MsgData
            {
                Text = string.Format(fmt, thing != null ? thing.GetName() : string.Empty, other != null ? other.GetName() : string.Empty),
                Key = bykey || thing == null ? key : thing.Key,
                Life = alert ? 60f : 20f,
            };
            Msgs.Add(msg);
            if (Msgs.Count > MaxMsg)
                Msgs.RemoveAt(0);
            KLog.Dbg("Msg:{0}", msg.Text);
            return msg;
        }

        public void Render(float dt)
        {
            for (int i = Msgs.Count - 1; i >= 0; i--)
            {
                Msgs[i].Life -= dt;
                if (Msgs[i].Life <= 0f)
                    Msgs.RemoveAt(i);
            }
        }

        public override void Destroy()
        {
            Msgs.Clear();
            Instance = null;
        }
    }
}
