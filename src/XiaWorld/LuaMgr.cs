namespace XiaWorld
{
    /// <summary>
    /// The script environment's manager. The game runs no scripts: InitGloble (called once when
    /// the world starts running) only marks the globals ready.
    /// </summary>
    public class LuaMgr : IManagerModule
    {
        public static LuaMgr Instance { get; private set; }

        public bool GlobleInited { get; private set; }

        public override void Init()
        {
            Instance = this;
        }

        public void InitGloble()
        {
            GlobleInited = true;
            KLog.Dbg("LuaMgr.InitGloble");
        }

        public override void Destroy()
        {
            GlobleInited = false;
            Instance = null;
        }
    }
}
