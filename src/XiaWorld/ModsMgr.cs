using System.Collections.Generic;
using System.IO;

namespace XiaWorld
{
    /// <summary>
    /// Mods: Init lists the folders under Mods/ (none ship with the game, and nothing loads from
    /// them); ShowMsg tells the player what was found.
    /// </summary>
    public class ModsMgr
    {
        static ModsMgr s_Instance;

        public static ModsMgr Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new ModsMgr();
                return s_Instance;
            }
        }

        public List<string> Mods = new List<string>();

        public void Init()
        {
            Mods.Clear();
            string dir = GFileUtil.LocateFile("Mods");
            if (Directory.Exists(dir))
            {
                foreach (string d in Directory.GetDirectories(dir))
                    Mods.Add(Path.GetFileName(d));
            }
            KLog.Dbg("Mods:{0}", Mods.Count);
        }

        public void ShowMsg()
        {
            string txt = Mods.Count == 0 ? "当前没有任何MOD。" : "已发现的MOD：\n" + string.Join("\n", Mods);
            Wnd_Message.Show(txt, 1, null, true, "MOD");
        }
    }
}
