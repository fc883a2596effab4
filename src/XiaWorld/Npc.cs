using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using XiaWorld.Fight;
using XiaWorld.Modifier;

namespace XiaWorld
{
    /// <summary>
    /// A character or animal. Its parts: PropertyMgr (stats, modifiers, mood, skills, practice,
    /// body), Needs, Equip, JobEngine (its jobs) and FightBody (its fights). NpcRandomMechine makes
    /// one from its def; NpcMgr.AddNpc puts it on a map. Step runs it every frame unless LockStep.
    /// A killed npc lingers (CorpseTime) and then becomes a corpse.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Npc : Thing
    {
        public const float LINGER_TIME = 60f;

        [JsonProperty] public string FristName, LastName;
        [JsonProperty] public g_emNpcSex Sex;
        [JsonProperty] public float Age;
        [JsonProperty] public g_emNpcRank Rank;
        [JsonProperty] public g_emNpcHealthState HealthState;
        [JsonProperty] public bool IsCorpse;
        [JsonProperty] public float CorpseTime;
        [JsonProperty] public bool IsLead;
        [JsonProperty] public int Reaincarnate;
        [JsonProperty] public int BornGrid;
        [JsonProperty] public g_emEnemyType EnemyType;
        [JsonProperty] public bool IsFlying;
        [JsonProperty] public int LastWalkable;
        [JsonProperty] public bool LockStep;
        [JsonProperty] public Dictionary<g_emNpcSpecailFlag, int> SpecialFlags = new Dictionary<g_emNpcSpecailFlag, int>();
        [JsonProperty] public NpcPropertyMgr PropertyMgr = new NpcPropertyMgr();
        [JsonProperty] public NpcNeeds Needs = new NpcNeeds();
        [JsonProperty] public NpcEquip Equip = new NpcEquip();
        [JsonProperty] public JobEngine JobEngine;
        [JsonProperty] int BedID, PracticePlaceID, InBuildingID;

        [JsonProperty("FightBody")]
        FightBody SaveFightBody
        {
            get { return FightBody; }
            set { FightBody = value; }
        }

        public NpcView view;
        NpcRaceDef m_Race;
        float m_fStepDt, m_fMove;

        public override g_emThingType ThingType => g_emThingType.Npc;

        /// <summary>Makes the parts and binds them to this npc, for a new npc and after a load.</summary>
        public override void Init(ThingDef def, Map map)
        {
            base.Init(def, map);
            m_Race = null;
            if (JobEngine == null)
                JobEngine = new JobEngine(this);
            JobEngine.npc = this;
            if (FightBody == null)
                FightBody = new FightBody(this, Camp);
            else
                FightBody.Bind(this);
            Needs.npc = this;
            Equip.npc = this;
            PropertyMgr.Bind(this);
        }

        public NpcRaceDef Race => m_Race ?? (m_Race = def == null || def.Npc == null ? null : NpcMgr.Instance.GetRaceDef(def.Npc.Race));

        public World world => map != null && map.World != null ? map.World : World.Instance;

        public override string GetName()
        {
            return string.IsNullOrEmpty(FristName) && string.IsNullOrEmpty(LastName) ? base.GetName() : LastName + FristName;
        }

        public float MaxAge => (Race != null ? Race.MaxAge : 80f) + PropertyMgr.Practice.AgeAddion + GetProperty("NpcMaxAgeAddV");

        public float MaxLing => GetProperty("NpcLingMaxValue") + PropertyMgr.Practice.LingAddion;

        public bool IsDisciple => Rank == g_emNpcRank.Disciple;

        public bool IsVistor => PropertyMgr.Modifiers.Exists(m => m is Modifier_Vistor v && !v.Join && v.IsVaild);

        public bool IsPuppet => !IsDeath && CheckSpecialFlag(g_emNpcSpecailFlag.PuppetBindNpc) > 0;

        public bool IsZombie => TagData.CheckTag("Zombie") > 0;

        public bool IsLingering => IsDeath && !IsCorpse && CorpseTime > 0f;

        public bool IsSleeping => JobEngine != null && JobEngine.IsInJob("JobSleep");

        public bool CanFly => IsFlying && CanDoAction;

        public bool CanDoAction => IsValid && !IsDeath && HealthState == g_emNpcHealthState.Normal;

        public bool CanDoMagic()
        {
            return CanDoAction && IsDisciple && PropertyMgr.Practice.Gong != null;
        }

        public BuildingThing InBuilding
        {
            get { return InBuildingID > 0 ? ThingMgr.Instance.FindThingByID(InBuildingID) as BuildingThing : null; }
            set { InBuildingID = value != null ? value.ID : 0; }
        }

        public BuildingThing Bed => BedID > 0 ? ThingMgr.Instance.FindThingByID(BedID) as BuildingThing : null;

        public BuildingThing PracticePlace => PracticePlaceID > 0 ? ThingMgr.Instance.FindThingByID(PracticePlaceID) as BuildingThing : null;

        public float GetProperty(string name)
        {
            return PropertyMgr.GetProperty(name);
        }

        public ModifierBase AddModifier(string name, float scale = 1f, bool msg = true)
        {
            return PropertyMgr.AddModifier(name, scale, msg);
        }

        public void AddMood(string name, string ex = null)
        {
            PropertyMgr.MoodData.AddMood(name, ex);
        }

        #region special flags
        public void AddSpecialFlag(g_emNpcSpecailFlag flag, int v = 1)
        {
            SetSpecialFlag(flag, CheckSpecialFlag(flag) + v);
        }

        public void SetSpecialFlag(g_emNpcSpecailFlag flag, int v = 1)
        {
            if (v == 0)
                SpecialFlags.Remove(flag);
            else
                SpecialFlags[flag] = v;
        }

        public int CheckSpecialFlag(g_emNpcSpecailFlag flag)
        {
            SpecialFlags.TryGetValue(flag, out int v);
            return v;
        }

        public bool HasSpecialFlag(g_emNpcSpecailFlag flag)
        {
            return CheckSpecialFlag(flag) != 0;
        }

        public void RemoveSpecialFlag(g_emNpcSpecailFlag flag)
        {
            SpecialFlags.Remove(flag);
        }
        #endregion

        /// <summary>
        /// Joiner, Worker, Disciple...: becoming a disciple gives the mood of the BecomeDisciple
        /// group and a gong; interrupt drops the current job.
        /// </summary>
        public void ChangeRank(g_emNpcRank rank, bool force, bool notify = true, bool interrupt = false)
        {
            if (Rank == rank && !force)
                return;
            g_emNpcRank old = Rank;
            Rank = rank;
            if (rank == g_emNpcRank.Disciple && old != rank)
            {
                AddMood("BecomeDisciple");
                PropertyMgr.Practice.TakeGong();
            }
            if (interrupt)
                JobEngine.InterruptJob("ChangeRank", true);
            if (notify && EventMgr.Instance != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        public void SetCamp(g_emFightCamp camp)
        {
            Camp = camp;
            if (FightBody != null)
                FightBody.Camp = camp;
            if (view != null)
                view.fogunit.enabled = camp == g_emFightCamp.Player;
        }

        public EquipCellType CheckEquipCell(ItemThing item)
        {
            return Equip.CheckEquipCell(item);
        }

        /// <summary>The owner lists of the old and the new bed follow (null: no bed).</summary>
        public void SetBed(BuildingThing bed)
        {
            SetOwned(ref BedID, bed);
        }

        public void SetPracticePlace(BuildingThing place)
        {
            SetOwned(ref PracticePlaceID, place);
        }

        void SetOwned(ref int id, BuildingThing b)
        {
            var old = id > 0 ? ThingMgr.Instance.FindThingByID(id) as BuildingThing : null;
            if (old != null)
                old.Owners.Remove(this);
            id = b != null ? b.ID : 0;
            if (b != null && !b.Owners.Contains(this))
                b.Owners.Add(this);
        }

        public void FightWith(Thing t)
        {
            FightBody.FightWith(t);
        }

        /// <summary>
        /// A fighter out of reach steps toward key along the map's path, 4 cells a second; a job
        /// it is in is broken off, unless it can't be.
        /// </summary>
        public void FightMove(int key)
        {
            if (JobEngine.CurJob != null)
            {
                if (!JobEngine.CanInterruptJob())
                    return;
                JobEngine.InterruptJob("Fight");
            }
            m_fMove += m_fStepDt * 4f;
            if (m_fMove < 1f || map == null)
                return;
            m_fMove -= 1f;
            var path = map.PathFind(this, JobBase.TouchKey(this, key));
            int next = path != null ? path.Find(k => k != Key) : 0;
            if (next > 0)
                SetPostion(next);
        }

        public bool CastSkill(string skill, Thing t, int key = 0)
        {
            FightBody.AddSkill(skill);
            return FightBody.CastSkill(skill, t, key);
        }

        public void PlayAnimation(string ani, bool loop)
        {
            if (view != null)
                view.PlayAnimation(ani, loop);
        }

        public void EnterFlying()
        {
            IsFlying = true;
            PlayAnimation("Fly", true);
        }

        public override void SetPostion(int key, bool a = true, bool b = false)
        {
            base.SetPostion(key, a, b);
            if (AtG && InBuildingID == 0)
                LastWalkable = key;
        }

        /// <summary>Ling drawn from the map: it fills up to MaxLing only.</summary>
        public void DynamicAddLing(float v)
        {
            if (v > 0f && LingV < MaxLing)
                AddLing(Mathf.Min(v, MaxLing - LingV));
        }

        /// <summary>
        /// Eats one of the item: its nutrition fills Food, its ling goes to the eater, and a
        /// modifier of the item def's name (a pill's, a laxative's) takes effect.
        /// </summary>
        public void EatItem(ItemThing item)
        {
            if (item == null || item.Count <= 0)
                return;
            if (item.def.Item != null && item.def.Item.Food != null && item.def.Item.Food.Nutrition > 0f)
                Needs.AddNeedValue(g_emNeedType.Food, item.def.Item.Food.Nutrition);
            float ling = item.LingV / item.Count;
            item.AddLing(-ling);
            AddLing(ling);
            if (ModifierMgr.Instance.GetDef(item.def.Name) != null)
                AddModifier(item.def.Name);
            item.ChangeCount(item.Count - 1);
        }

        /// <summary>Leaves the map for good, with what it carries.</summary>
        public void LeaveMap()
        {
            ThingMgr.Instance.RemoveThing(this, false);
        }

        public NpcBodyData.NpcDamage AddDamage(string part, string damage, float value, bool msg = true)
        {
            var p = PropertyMgr.BodyData.GetPart(part) ?? PropertyMgr.BodyData.RandomPart();
            var d = PropertyMgr.BodyData.AddDamage(p, damage, value);
            if (msg && EventMgr.Instance != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
            return d;
        }

        protected override void OnDeath(g_emDamageSource source)
        {
            Die();
        }

        /// <summary>Damage from a foe is lessened by the shield: NpcFight_SheildPowerAddP is the part taken off.</summary>
        public override bool ReduceDamage(float damage, Npc from, g_emElementKind element, g_emDamageSource source)
        {
            return base.ReduceDamage(from == null ? damage : damage * (1f - GetProperty("NpcFight_SheildPowerAddP")), from, element, source);
        }

        /// <summary>Death: jobs and fights stop, modifiers leave; a wise npc lingers before it is a corpse.</summary>
        public void Die()
        {
            if (IsCorpse || CorpseTime > 0f)
                return;
            m_bDeath = true;
            Health = 0f;
            JobEngine.InterruptJob("Death", true);
            FightBody.InterruptFight();
            foreach (var m in PropertyMgr.Modifiers.ToArray())
                PropertyMgr.RemoveModifier(m.Name, false);
            IsFlying = false;
            CorpseTime = Race != null && Race.RaceType == g_emNpcRaceType.Wisdom ? LINGER_TIME : 0f;
            PlayAnimation("Death", false);
            if (CorpseTime <= 0f)
                ChangeToCorpse();
            else if (EventMgr.Instance != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        /// <summary>The body is only a corpse now: out of its camp, bed and practice place; with updateBag its equipment goes to its bag.</summary>
        public void ChangeToCorpse(bool updateBag = true)
        {
            m_bDeath = true;
            IsCorpse = true;
            CorpseTime = 0f;
            JobEngine.InterruptJob("Death", true);
            FightBody.InterruptFight();
            FightBody.Camp = g_emFightCamp.None;
            SetBed(null);
            SetPracticePlace(null);
            if (updateBag)
                Equip.UnEquipAll(Bag);
            if (EventMgr.Instance != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        /// <summary>
        /// Body robbing: this body takes the robber's soul (name, rank, camp, practice, traits);
        /// the low form (0) loses half of the practice on the way.
        /// </summary>
        public void BeRobBody(Npc from, int type)
        {
            FristName = from.FristName;
            LastName = from.LastName;
            IsLead = from.IsLead;
            Reaincarnate = from.Reaincarnate;
            ChangeRank(from.Rank, true, false);
            SetCamp(from.Camp);
            PropertyMgr.TakeSoul(from.PropertyMgr, type == 0 ? 0.5f : 1f);
            from.IsLead = false;
            if (EventMgr.Instance != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        protected override ThingView CreateView()
        {
            ThingView v = base.CreateView();
            view = NpcView.Create(this, v.gameObject);
            return v;
        }

        public override void OnRemove()
        {
            SetBed(null);
            SetPracticePlace(null);
            if (FightBody != null)
                FightBody.Destroy();
            JobEngine.InterruptJob("Remove", true);
            base.OnRemove();
            view = null;
        }

        /// <summary>
        /// A frame: ageing, needs, modifiers, mood, healing (body and health, a full heal in
        /// 2000 s), the fight and the jobs. The dead only count down to being a corpse.
        /// </summary>
        public override void Step(float dt)
        {
            if (!IsValid || LockStep)
                return;
            if (HasSpecialFlag(g_emNpcSpecailFlag.FLAG_ANIMAL_LEAVEMAP) && !IsDeath)
            {
                LeaveMap();
                return;
            }
            if (IsDeath)
            {
                if (!IsCorpse && (CorpseTime -= dt) <= 0f)
                    ChangeToCorpse();
                return;
            }
            if (world != null && world.Weather != null)
                Age += dt / (600f * Mathf.Max(1, world.Weather.YearLength));
            Needs.Step(dt);
            PropertyMgr.Step(dt);
            if (Health < MaxHealth)
                Health = Mathf.Min(MaxHealth, Health + MaxHealth * NpcBodyData.HEAL * dt);
            if (IsDeath)
                return;
            if (Age >= MaxAge)
            {
                PropertyMgr.BodyData.Kill();
                return;
            }
            m_fStepDt = dt;
            FightBody.Step(dt);
            JobEngine.Step(dt);
        }
    }
}
