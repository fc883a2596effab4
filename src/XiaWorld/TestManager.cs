namespace XiaWorld
{
    /// <summary>
    /// Test-mode extras at game start (GameMain.GameStart in test mode): with GameMain.TestItem
    /// set, a few random weapons are dropped at the born centre.
    /// </summary>
    public class TestManager : IManagerModule
    {
        public void GameStart()
        {
            if (GameMain.Instance == null || !GameMain.Instance.TestItem || World.Instance == null)
                return;
            var map = World.Instance.map;
            for (int i = 0; i < 5; i++)
            {
                string name = ThingMgr.Instance.RandomItemDefname(g_emItemLable.Weapon, 0, 12);
                if (!string.IsNullOrEmpty(name))
                    map.DropItems(name, null, 1, map.BornCenter, true);
            }
        }
    }
}
