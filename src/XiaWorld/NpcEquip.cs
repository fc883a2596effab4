using System.Collections.Generic;
using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// What an npc carries equipped, by cell: one weapon, three fighting fabao, one treasure (or charm).
    /// The items stay things of ThingMgr (kept here by ID, off the ground, hidden). A manual
    /// (esoterica) is not worn: equipping it means learning it, and it goes to the bag.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NpcEquip
    {
        public Npc npc;
        [JsonProperty] public Dictionary<EquipCellType, List<int>> Cells = new Dictionary<EquipCellType, List<int>>();

        static int CellCount(EquipCellType c)
        {
            return c == EquipCellType.Fabao ? 3 : 1;
        }

        static EquipCellType CellOf(ItemThing item)
        {
            g_emItemLable lable = item.def.Item != null ? item.def.Item.Lable : g_emItemLable.None;
            // a refined item takes the label it was refined to
            if (item.EquptData != null && item.EquptData.TryGetValue("Lable", out float refined))
                lable = (g_emItemLable)(int)refined;
            switch (lable)
            {
                case g_emItemLable.Weapon: return EquipCellType.Weapon;
                case g_emItemLable.FightFabao: return EquipCellType.Fabao;
                case g_emItemLable.TreasureFabao: return EquipCellType.Treasure;
                // a charm (a spell drawn on paper) is worn as a treasure
                case g_emItemLable.SpellPaper: return item.EquptData != null ? EquipCellType.Treasure : EquipCellType.None;
                case g_emItemLable.Esoterica: return item.IsEsoterica ? EquipCellType.Esoterica : EquipCellType.None;
            }
            return EquipCellType.None;
        }

        public List<ItemThing> GetItems(EquipCellType c)
        {
            var rs = new List<ItemThing>();
            if (Cells.TryGetValue(c, out var ids))
            {
                foreach (int id in ids)
                {
                    if (ThingMgr.Instance.FindThingByID(id) is ItemThing it)
                        rs.Add(it);
                }
            }
            return rs;
        }

        /// <summary>The free cell the item would take, None when it has none (or the manual is known).</summary>
        public EquipCellType CheckEquipCell(ItemThing item)
        {
            EquipCellType c = item == null ? EquipCellType.None : CellOf(item);
            if (c == EquipCellType.Esoterica)
                return npc.PropertyMgr.Practice.LearnedEsoterical(item.EsotericaID) ? EquipCellType.None : c;
            return c != EquipCellType.None && GetItems(c).Count < CellCount(c) ? c : EquipCellType.None;
        }

        /// <summary>Equips the item in its free cell; without one it is dropped at the npc's feet.</summary>
        public bool EquipItem(ItemThing item)
        {
            if (item == null)
                return false;
            EquipCellType c = CheckEquipCell(item);
            if (c == EquipCellType.None)
            {
                if (!item.AtG && item.InBag == 0 && npc.map != null && npc.AtG)
                    npc.map.DropItem(item, npc.Key);
                return false;
            }
            if (c == EquipCellType.Esoterica)
            {
                npc.PropertyMgr.Practice.LearnEsoterica(item.EsotericaID);
                npc.Bag.AddItem(item);
                return true;
            }
            item.PickUp();
            item.SetHide(true);
            if (c != EquipCellType.Weapon)
                item.Bind2Npc = npc.ID;
            if (!Cells.TryGetValue(c, out var ids))
                Cells[c] = ids = new List<int>();
            ids.Add(item.ID);
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, npc);
            return true;
        }

        public ItemThing GetWeapon()
        {
            var l = GetItems(EquipCellType.Weapon);
            return l.Count > 0 ? l[0] : null;
        }

        public ItemThing GetEquip(g_emEquipType type)
        {
            var l = GetItems(type == g_emEquipType.AtkFabao ? EquipCellType.Fabao : EquipCellType.Treasure);
            return l.Count > 0 ? l[0] : null;
        }

        /// <summary>Everything equipped goes into the bag (a corpse's gear can be taken).</summary>
        public void UnEquipAll(Bag bag)
        {
            foreach (var c in new List<EquipCellType>(Cells.Keys))
            {
                foreach (var it in GetItems(c))
                    bag.AddItem(it);
            }
            Cells.Clear();
        }
    }
}
