using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
    /// <summary>
    /// A modifier on an Npc, made by ModifierMgr.CreateModifier from its def. The owner's property
    /// manager calls Enter when it is added, AddStack when the same def is added again, Step each
    /// step (and drops it once IsVaild is false), and AfterLoad after a load. While it lasts, its
    /// def's Properties (times scale, per stack) are added to the owner's properties through
    /// Mgr.ModifierProperty, which keeps and saves them; they are taken back when it leaves. It
    /// also raises its def's flags, moods, other and global modifiers, and EndModifier on leave.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class ModifierBase
    {
        [JsonProperty]
        public string Name;
        [JsonProperty]
        public float scale = 1f;
        //seconds it lasts (0: until removed), and seconds it has lasted
        [JsonProperty]
        public float Duration, Time;
        [JsonProperty]
        public int Stack = 1;
        [JsonProperty]
        public bool FightModifier;

        public ModifierDef def;
        public NpcPropertyMgr Mgr;
        private bool _IsVaild = true;

        public bool IsVaild
        {
            get { return _IsVaild; }
            set
            {
                if (_IsVaild && !value)
                {
                    _IsVaild = false;
                    Leave();
                }
            }
        }

        protected abstract void OnEnter();
        protected abstract void OnLeave();
        protected abstract void OnStep(float dt);
        protected virtual void OnAfterLoad()
        {
        }

        public void Enter(NpcPropertyMgr mgr)
        {
            Mgr = mgr;
            ApplyProperties(1);
            Npc me = Mgr.me;
            if (def.SpecialFlags != null)
            {
                def.SpecialFlags.ForEach(f => me.AddSpecialFlag(f, 1));
            }
            if (def.Moods != null)
            {
                def.Moods.ForEach(m => me.AddMood(m));
            }
            if (def.Modifiers != null)
            {
                def.Modifiers.ForEach(m => me.AddModifier(m));
            }
            if (def.GlobleModifiers != null && me.map != null)
            {
                def.GlobleModifiers.ForEach(m => me.map.AddGlobleModifier(m));
            }
            OnEnter();
        }

        /// <summary>
        /// The same def added again: one more stack up to MaxStack, and its time starts again.
        /// </summary>
        public void AddStack()
        {
            if (Stack < def.MaxStack)
            {
                Stack++;
                ApplyProperties(1);
            }
            Time = 0f;
        }

        public void Step(float dt)
        {
            if (!_IsVaild)
            {
                return;
            }
            Time += dt;
            OnStep(dt);
            if (Duration > 0f && Time >= Duration)
            {
                IsVaild = false;
            }
        }

        public void AfterLoad(NpcPropertyMgr mgr)
        {
            Mgr = mgr;
            def = ModifierMgr.Instance.GetDef(Name);
            OnAfterLoad();
        }

        private void Leave()
        {
            ApplyProperties(-Stack);
            Npc me = Mgr.me;
            if (def.SpecialFlags != null)
            {
                def.SpecialFlags.ForEach(f => me.AddSpecialFlag(f, -1));
            }
            if (def.GlobleModifiers != null && me.map != null)
            {
                def.GlobleModifiers.ForEach(m => me.map.RemoveGlobleModifier(m));
            }
            OnLeave();
            if (!string.IsNullOrEmpty(def.EndModifier))
            {
                me.AddModifier(def.EndModifier);
            }
        }

        private void ApplyProperties(int n)
        {
            if (def.Properties == null)
            {
                return;
            }
            float s = scale * n;
            foreach (ModifierPropertyData p in def.Properties)
            {
                Mgr.ModifierProperty(p.Name, p.AddV * s, p.AddP * s, p.BAddV * s, p.BAddP * s);
            }
        }
    }
}
