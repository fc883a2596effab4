namespace XiaWorld
{
    /// <summary>
    /// A world manager with nothing to keep yet: nothing in the game asks it for more than its
    /// Instance (set while a world runs).
    /// </summary>
    public class PlacesMgr : IManagerModule
    {
        public static PlacesMgr Instance { get; private set; }

        public override void Init()
        {
            Instance = this;
        }

        public override void Destroy()
        {
            Instance = null;
        }
    }
}
