using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Carry the item it is on to a storage area; AddCount grows the amount when more of the same
    /// item is dropped onto the stack.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommandCarry : Command
    {
        [JsonProperty] public int CarryCount;

        protected override void Init(object[] objs)
        {
            CarryCount = Thing != null ? Thing.Count : 0;
        }

        public void AddCount(int c)
        {
            CarryCount += c;
        }

        public override bool IsValid()
        {
            return base.IsValid() && Thing.AtG && (!(Thing is ItemThing it) || it.FreeCount > 0 && it.Actable && !InStore(it));
        }

        public override int WorkKey
        {
            get { return CarryThing != null ? CarryThing.Key : 0; }
        }

        public override bool CanTake(Npc npc)
        {
            return base.CanTake(npc) && CarryTo(npc) > 0;
        }

        // One the Npc does itself (a move or a meal of its own) is worked at the spot like any command.
        public override JobBase MakeJob()
        {
            return Self ? base.MakeJob() : JobMgr.Instance.CreateJob("JobCarry", this);
        }

        public virtual Thing CarryThing
        {
            get { return Thing; }
        }

        // The key to carry to: a free cell of a storage area (none when it already lies in one that takes it).
        public virtual int CarryTo(Npc npc)
        {
            Thing t = CarryThing;
            if (t == null || t.map == null)
                return 0;
            if (!(t is ItemThing item) || InStore(item))
                return 0;
            return AreaMgr.Instance.FindStoreKey(item, npc.Key);
        }

        private static bool InStore(ItemThing item)
        {
            return AreaMgr.Instance.CheckArea(item.Key, null) is AreaStorage store && store.CanStore(item);
        }

        // Takes the thing (its part to carry) off the ground.
        public virtual Thing Take(Npc npc)
        {
            Thing t = CarryThing;
            t.PickUp();
            return t;
        }

        // Puts the carried thing down at the end of the carry.
        public virtual void PutDown(Npc npc, Thing t)
        {
            ItemThing item = t as ItemThing;
            if (item == null)
            {
                t.SetPostion(npc.Key);
                return;
            }
            // onto the stack of the same item there, the rest beside it
            ItemThing cur = npc.map.Things.GetItemAtGrid(npc.Key);
            if (cur != null && cur != item && cur.def == item.def && cur.Count < cur.MaxStack)
            {
                int n = Mathf.Min(item.Count, cur.MaxStack - cur.Count);
                cur.ChangeCount(cur.Count + n);
                if (n >= item.Count)
                {
                    ThingMgr.Instance.RemoveThing(item, false);
                    return;
                }
                item.ChangeCount(item.Count - n);
            }
            npc.map.DropItem(item, npc.Key, false, false);
            if (!InStore(item))
                item.AddCommandIfNotExist("Carry");
        }
    }
}
