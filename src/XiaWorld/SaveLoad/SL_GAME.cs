using System.Collections.Generic;

namespace XiaWorld.SaveLoad
{
    /// <summary>
    /// The one record a save holds: MainManager fills the head, then each manager that saves
    /// writes its own field in Save and reads it back in Load. Serialized with
    /// GameWatch.JsonSetting, so fields must be JSON-friendly (see XiaWorld.JsonConver).
    /// One field a manager, added by the manager's owner.
    /// </summary>
    public class SL_GAME
    {
        public int MapSize;
        public string Seed;
        public string Version;
        public WorldMgr.SaveData World;

        public Dictionary<string, int> GameEvents;
        public List<int> TeachTasks;
        public System.Collections.Generic.List<Fight.MissileMgr.Missile> Missiles;
        public System.Collections.Generic.List<Fight.FabaoMgr.FaBao> Fabaos;
        public System.Collections.Generic.List<Command> CommandMgr;
        public SchoolMgr SchoolMgr;
        public ThingMgr.SaveData Thing;
        [Newtonsoft.Json.JsonProperty(ItemTypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto)] public System.Collections.Generic.List<AreaBase> Areas;
        public Dictionary<int, int> NpcHotPoints;
    }
}
