using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// A grid of an area (a storage cell): what lies on it (CurThing), the def a coming item has
    /// reserved it for (LockThingDef), and how much more it takes (Lock.FreeCount).
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SpaceThing : Thing
    {
        [JsonProperty] public int AreaID;
        public AreaBase ParentArea;
        public ThingDef LockThingDef;

        public override g_emThingType ThingType => g_emThingType.Space;

        public Thing CurThing => AtG && map != null ? map.Things.GetThingAtGrid(Key, g_emThingType.Item) : null;

        public override int LockCapacity
        {
            get
            {
                var cur = CurThing;
                if (cur != null)
                    return cur.def.MaxStack - cur.Count;
                return LockThingDef != null ? LockThingDef.MaxStack : 9999;
            }
        }

        public override string GetName()
        {
            return ParentArea != null ? ParentArea.Name : "Space";
        }
    }
}
