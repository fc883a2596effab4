using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// A stack of one item def: Count up to the def's MaxStack, a quality, the ling it holds, and
    /// the marks the player puts on it (Actable = not forbidden). It lies on the ground (AtG) or
    /// is held in a Bag (InBag = the holder's ID).
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemThing : Thing
    {
        [JsonProperty] private int m_nCount = 1;
        [JsonProperty] private int m_nRate;
        [JsonProperty] public float Quality;
        [JsonProperty] public int LingPower;
        [JsonProperty] public int YouPower;
        [JsonProperty] public string Author;
        [JsonProperty] public bool NeedClick;
        [JsonProperty] public bool Found;
        [JsonProperty] public bool Actable = true;
        [JsonProperty] public int PackBuilding;
        [JsonProperty] public int Bind2Npc;
        [JsonProperty] public int InBag;
        [JsonProperty] public string EsotericaID;
        [JsonProperty] public Dictionary<string, float> EquptData;

        public override g_emThingType ThingType => g_emThingType.Item;
        public override int Count => m_nCount;
        public override int Rate => m_nRate;
        public int FreeCount => Lock.FreeCount;
        public int MaxStack => def.MaxStack > 0 ? def.MaxStack : 1;
        public bool IsEsoterica => def.Item.Lable == g_emItemLable.Esoterica && !string.IsNullOrEmpty(EsotericaID);

        /// <summary>An ordinary weapon: plain quality, no maker's name; its name is not shown in fight texts.</summary>
        public bool IsNormalWeapon => Rate < 3 && string.IsNullOrEmpty(Author);

        public override void Init(ThingDef def, Map map)
        {
            bool fresh = DefName == null;
            base.Init(def, map);
            if (fresh)
                m_nRate = def.Rate;
        }

        public void SetRate(int rate)
        {
            m_nRate = rate;
        }

        /// <summary>Sets the stack to count; an empty stack is removed.</summary>
        public void ChangeCount(int count)
        {
            m_nCount = count;
            if (m_nCount <= 0)
                ThingMgr.Instance.RemoveThing(this);
            else
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        /// <summary>Takes count off this stack into a new item (not on the ground); the whole stack when count >= Count.</summary>
        public ItemThing Split(int count)
        {
            if (count >= m_nCount)
                return this;
            var n = ThingMgr.Instance.AddItemThing(0, def.Name, map, count, false, StuffName);
            n.m_nRate = m_nRate;
            n.Quality = Quality;
            n.Author = Author;
            float ling = LingV * count / m_nCount;
            n.AddLing(ling);
            AddLing(-ling);
            ChangeCount(m_nCount - count);
            return n;
        }

        public bool EatAble()
        {
            return def.Item.Food != null && def.Item.Food.Nutrition > 0f && Actable;
        }

        public float GetQuality()
        {
            return Quality;
        }

        /// <summary>How much the quality adds to the item as equipment: 0.5 at quality 0, 1.5 at 1.</summary>
        public float GetQualityEquipValue()
        {
            return 0.5f + Quality;
        }

        public void SetActable(bool act)
        {
            Actable = act;
        }

        /// <summary>After a change of Actable: a forbidden item is no longer carried.</summary>
        public void FixItem()
        {
            if (!Actable)
                RemoveCommand("Carry");
            else if (AtG && map != null && map.Things.GetThingAtGrid(Key, g_emThingType.Space) == null)
                AddCommandIfNotExist("Carry");
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        /// <summary>The player's school now knows of this item (it counts in the warehouse).</summary>
        public void FoundMe()
        {
            Found = true;
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        public override void PickUp()
        {
            base.PickUp();
            NeedClick = false;
        }
    }
}
