using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// What a thing holds (a shelf, a furnace's materials, an NPC's bag): items off the ground with
    /// InBag = the owner's ID. AddBegItem asks for an item to be brought (command "BagCarryItem" on
    /// the owner, the flag's command on the item, the count locked); the carrier ends it with AddItem.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Bag
    {
        [JsonObject(MemberSerialization.OptIn)]
        public class BegData
        {
            [JsonProperty] public int ItemID;
            [JsonProperty] public int Count;
            [JsonProperty] public string Flag;
        }

        public Thing Owner;
        public List<ItemThing> m_lisItems = new List<ItemThing>();
        [JsonProperty] public List<BegData> m_lisBegs = new List<BegData>();

        public int GetCount(string defname)
        {
            int n = 0;
            foreach (var it in m_lisItems)
                if (it.def.Name == defname)
                    n += it.Count;
            return n;
        }

        public void AddItem(ItemThing item)
        {
            AddItem(item, item.Count);
        }

        /// <summary>Takes count of item (split off its stack) into the bag and ends its request.</summary>
        public ItemThing AddItem(ItemThing item, int count)
        {
            var beg = FindBeg(item);
            if (beg != null)
                EndBeg(beg, item);
            item = item.Split(Mathf.Min(count, item.Count));
            item.PickUp();
            item.InBag = Owner.ID;
            item.SetHide(true);
            if (!m_lisItems.Contains(item))
                m_lisItems.Add(item);
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Owner);
            return item;
        }

        public void AddBegItem(ItemThing item, int count, string flag)
        {
            if (FindBeg(item) != null || !item.Lock.Lock(this, Mathf.Min(count, item.FreeCount)))
                return;
            m_lisBegs.Add(new BegData { ItemID = item.ID, Count = count, Flag = flag });
            if (flag != null)
                item.AddCommand(flag, Owner);
            Owner.AddCommand("BagCarryItem", item, count, flag);
        }

        public BegData FindBeg(ItemThing item)
        {
            Check();
            return m_lisBegs.Find(b => b.ItemID == item.ID);
        }

        /// <summary>What is asked for and not yet brought, of a def.</summary>
        public int GetBegCount(string defname)
        {
            Check();
            int n = 0;
            foreach (var b in m_lisBegs)
                if (ThingMgr.Instance.FindThingByID(b.ItemID) is ItemThing it && it.def.Name == defname)
                    n += b.Count;
            return n;
        }

        /// <summary>Requests whose item or carry command is gone are dropped.</summary>
        void Check()
        {
            var cmds = Owner.CheckCommand("BagCarryItem", true);
            for (int i = m_lisBegs.Count - 1; i >= 0; i--)
            {
                var b = m_lisBegs[i];
                var it = ThingMgr.Instance.FindThingByID(b.ItemID) as ItemThing;
                if (it == null || !cmds.Exists(c => c.TargetID == b.ItemID))
                    EndBeg(b, it);
            }
        }

        /// <summary>The request is over: the item's count and its flag's command are let go.</summary>
        void EndBeg(BegData b, ItemThing it)
        {
            m_lisBegs.Remove(b);
            if (it == null)
                return;
            it.Lock.UnLock(this);
            if (b.Flag != null)
                it.RemoveCommand(b.Flag, false);
        }

        /// <summary>Uses up count of a def held in the bag.</summary>
        public void RemoveItem(string defname, int count)
        {
            foreach (var it in m_lisItems.ToArray())
            {
                if (count <= 0)
                    break;
                if (it.def.Name != defname)
                    continue;
                int c = Mathf.Min(count, it.Count);
                count -= c;
                if (c >= it.Count)
                {
                    m_lisItems.Remove(it);
                    ThingMgr.Instance.RemoveThing(it, false);
                }
                else
                    it.ChangeCount(it.Count - c);
            }
        }

        /// <summary>Takes one item out (not yet on the ground).</summary>
        public void RemoveItem(ItemThing item)
        {
            if (m_lisItems.Remove(item))
            {
                item.InBag = 0;
                item.SetHide(false);
            }
        }

        /// <summary>Everything held goes to the ground around the owner.</summary>
        public void DropAll()
        {
            foreach (var it in m_lisItems.ToArray())
            {
                RemoveItem(it);
                if (Owner.map != null && Owner.Key > 0)
                    Owner.map.DropItem(it, Owner.Key);
            }
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Owner);
        }
    }
}
