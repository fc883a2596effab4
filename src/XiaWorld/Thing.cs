using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using XiaWorld.Fight;

namespace XiaWorld
{
    /// <summary>
    /// The base of everything on the map. ThingMgr gives the ID and keeps the list; the map's
    /// ThingsData keeps the thing at its grid Key while it is on the ground (AtG). Its commands
    /// are kept by CommandMgr (the methods below forward); jobs reserve it through Lock.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class Thing
    {
        [JsonProperty] public int ID;
        [JsonProperty] public int Key;
        [JsonProperty] public string DefName;
        [JsonProperty] public string StuffName;
        [JsonProperty] public bool AtG;
        [JsonProperty] public bool IsHide;
        [JsonProperty] public g_emFightCamp Camp;
        [JsonProperty] public float Health = -1;
        [JsonProperty] protected float m_fLing;
        [JsonProperty] protected bool m_bDeath;
        [JsonProperty] public Bag Bag;
        public TagData TagData = new TagData();

        public ThingDef def;
        public ThingDef StuffDef;
        public Map map;
        public FightBody FightBody;
        public ThingView View;
        public ThingLock Lock;
        int m_nWalkCost;
        public bool IsValid { get; internal set; }

        protected Thing()
        {
            Lock = new ThingLock(this);
        }

        public abstract g_emThingType ThingType { get; }

        /// <summary>An empty bag is not saved (Init makes a new one).</summary>
        public bool ShouldSerializeBag()
        {
            return Bag != null && Bag.m_lisBegs.Count > 0;
        }

        /// <summary>Called by ThingMgr when the thing is made or reloaded: def, stuff, tags, map.</summary>
        public virtual void Init(ThingDef def, Map map)
        {
            this.def = def;
            this.map = map;
            DefName = def?.Name;
            if (!string.IsNullOrEmpty(StuffName))
                StuffDef = ThingMgr.Instance.GetDef(g_emThingType.Item, StuffName);
            if (def != null)
                TagData.AddTags(def.Tags);
            if (Health < 0)
                Health = MaxHealth;
            if (Bag == null)
                Bag = new Bag();
            Bag.Owner = this;
            IsValid = true;
        }

        public virtual float MaxHealth => def != null && def.MaxHealth > 0 ? def.MaxHealth : 100f;
        public virtual Vector3 Pos => GridMgr.Inst.Grid2Postion(Key);
        public virtual Vector3 ViewPos => Pos;
        public virtual Vector3 ViewHitPos => ViewPos + new Vector3(0f, 0.5f, 0f);
        public virtual bool IsDeath => m_bDeath;
        public virtual bool IsPlayerThing => Camp == g_emFightCamp.Player;
        public virtual int Count => 1;
        public virtual int LockCapacity => Count;
        public virtual int Rate => def != null ? def.Rate : 0;
        public virtual float LingV => m_fLing;
        public bool InDark => map != null && map.IsInDark(Key);
        public bool IsSelected => UILogicMode_Select.Instance != null && UILogicMode_Select.Instance.CurSelectThing == this;
        public AreaBase AtRoom => AtG ? AreaMgr.Instance.CheckArea(Key, "Room") : null;

        // Ling exchange with the map (LingMapData): how much the thing holds, takes and keeps.
        public float Attenuation => def?.Ling != null ? def.Ling.Attenuation : 0f;
        public float Absorption => def?.Ling != null ? def.Ling.Absorption : 0f;
        public float Accommodate => def?.Ling != null ? def.Ling.Accommodate : 0f;
        public float TempRate => def?.Ling != null ? def.Ling.TempRate : 0f;

        public virtual string GetName()
        {
            if (def == null)
                return DefName;
            return StuffDef != null ? StuffDef.ThingName + def.ThingName : def.ThingName;
        }

        public virtual void AddLing(float v)
        {
            m_fLing = Mathf.Max(0f, m_fLing + v);
        }

        /// <summary>Health goes up or down; at 0 the thing dies (OnDeath).</summary>
        public virtual void AddHealth(float v, g_emDamageSource source)
        {
            if (m_bDeath)
                return;
            Health = Mathf.Min(Health + v, MaxHealth);
            if (Health <= 0f)
            {
                Health = 0f;
                m_bDeath = true;
                OnDeath(source);
            }
        }

        protected virtual void OnDeath(g_emDamageSource source)
        {
            ThingMgr.Instance.RemoveThing(this);
        }

        /// <summary>Plain damage taken off health. True when it hurt.</summary>
        public virtual bool ReduceDamage(float damage, Npc from, g_emElementKind element, g_emDamageSource source)
        {
            if (IsDeath || !IsValid || damage <= 0f)
                return false;
            AddHealth(-damage, source);
            return true;
        }

        /// <summary>Skill damage: the skill's Value scaled by (1 + addition); true when it hurt.</summary>
        public virtual bool ReduceDamage(FightSkillDef skill, Npc from, float addition, string weapon)
        {
            return ReduceDamage(skill.Value * (1f + addition), from, (g_emElementKind)skill.Element, g_emDamageSource.None);
        }

        /// <summary>False while the thing is carried, stored in a bag or still being built.</summary>
        public virtual bool CheckWorkingAfterPutdown()
        {
            return AtG && !IsHide;
        }

        /// <summary>Puts the thing on the ground at key (or takes it off with key 0).</summary>
        public virtual void SetPostion(int key, bool a = true, bool b = false)
        {
            if (AtG && map != null)
                RemoveFromMap();
            Key = key;
            AtG = key > 0;
            if (AtG && map != null)
            {
                AddToMap();
                if (View == null)
                    View = CreateView();
            }
            if (View != null)
                View.UpdatePos();
        }

        /// <summary>The cells it covers.</summary>
        public virtual List<int> GetCells()
        {
            return new List<int> { Key };
        }

        /// <summary>What it adds to the walk cost of its cells (AStarNode.BlockCost blocks them).</summary>
        protected virtual int WalkCost => 0;

        /// <summary>Enters the thing in its map's ThingsData and path costs.</summary>
        protected void AddToMap()
        {
            m_nWalkCost = WalkCost;
            foreach (int k in GetCells())
            {
                map.Things.AddThing(this, k);
                if (m_nWalkCost != 0)
                    map.AddNodeWalkCost(k, m_nWalkCost);
            }
        }

        protected void RemoveFromMap()
        {
            foreach (int k in GetCells())
            {
                map.Things.RemoveThing(this, k);
                if (m_nWalkCost != 0)
                    map.AddNodeWalkCost(k, -m_nWalkCost);
            }
            m_nWalkCost = 0;
        }

        /// <summary>Takes the thing off the ground (into a bag, a hand, a shelf); it stays valid.</summary>
        public virtual void PickUp()
        {
            if (AtG && map != null)
                RemoveFromMap();
            AtG = false;
        }

        public virtual void SetHide(bool hide)
        {
            IsHide = hide;
            if (View != null)
                View.gameObject.SetActive(!hide);
        }

        protected virtual ThingView CreateView()
        {
            return new ThingView(this);
        }

        public virtual void Step(float dt)
        {
        }

        /// <summary>The view follows a thing that moved.</summary>
        public virtual void Render(float dt)
        {
            if (View != null && View.gameObject.transform.position != ViewPos)
                View.UpdatePos();
        }

        /// <summary>Removes the view and the thing from its map; ThingMgr.RemoveThing calls it.</summary>
        public virtual void OnRemove()
        {
            PickUp();
            IsValid = false;
            Lock.Clear();
            if (View != null)
            {
                View.Destroy();
                View = null;
            }
        }

        #region Commands (CommandMgr keeps them by thing)
        public Command AddCommand(string name, params object[] objs)
        {
            return CommandMgr.Instance.AddCommand(this, name, objs);
        }

        public Command AddCommandIfNotExist(string name, params object[] objs)
        {
            return CheckCommandSingle(name) ?? AddCommand(name, objs);
        }

        public Command AddSimpleActionCommand(float time, string anim, string title, string key = null, int param = 0, object obj = null, string flag = null)
        {
            return AddCommand("SimpleAction", time, anim, title, key, param, obj, flag ?? key);
        }

        public void RemoveCommand(string name, bool fail = true)
        {
            CommandMgr.Instance.RemoveCommand(this, name, fail);
        }

        public List<Command> CheckCommand(string name, bool vaild = true)
        {
            return CommandMgr.Instance.GetCommands(this, name, vaild);
        }

        public Command CheckCommandSingle(string name)
        {
            return CommandMgr.Instance.GetCommand(this, name);
        }
        #endregion
    }
}
