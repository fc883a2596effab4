using System.Collections.Generic;
using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// A store: items are carried to its cells unless their label (g_emItemLable as int) is
    /// excluded.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AreaStorage : AreaBase
    {
        [JsonProperty] public List<int> ExcludeItemLable = new List<int>();

        /// <summary>Each cell gets a SpaceThing that keeps room for what is carried there.</summary>
        protected override void OnAddGrid(int key)
        {
            ThingMgr.Instance.AddSpaceThing(key, this, map);
        }

        protected override void OnRemoveGrid(int key)
        {
            if (map.Things.GetThingAtGrid(key, g_emThingType.Space) is SpaceThing s && s.ParentArea == this)
            {
                ThingMgr.Instance.RemoveThing(s);
            }
        }

        public bool CanStore(ItemThing item)
        {
            return item.def.Item == null || !ExcludeItemLable.Contains((int)item.def.Item.Lable);
        }

        /// <summary>
        /// Gives a Carry order to the items on its cells that it no longer takes, or with all to
        /// every item there, so they are tidied again.
        /// </summary>
        public void CleanExcludeItems(bool all)
        {
            foreach (var k in m_lisGrids)
            {
                var item = map.Things.GetItemAtGrid(k);
                if (item != null && (all || !CanStore(item)))
                {
                    item.AddCommandIfNotExist("Carry");
                }
            }
            EventMgr.Instance.EventTrigger(g_emEvent.AreaUpdate, null, this);
        }
    }
}
