/*
 * Holds all saved per-npc state and combines it into derived values. Bind must run after creation
 * or loading: it sets the back-references of the sub-objects, rebuilds the body tree and lets each
 * loaded modifier re-attach. Modifiers change Properties through ModifierProperty, and GetProperty
 * folds those four running sums over a def's base value. Step advances modifiers first, then
 * moods, body and practice, dropping modifiers that turn invalid.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using XiaWorld.Modifier;

namespace XiaWorld
{
    /// <summary>
    /// An npc's properties (Npc.PropertyMgr): base stats, backstory, traits, experiences, the
    /// modifiers on it and the property changes they make, mood, skills, practice and body.
    /// GetProperty(name) = ((def base + BAddV) * (1 + BAddP) + AddV) * (1 + AddP).
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NpcPropertyMgr
    {
        /// <summary>
        /// Not saved; set by Bind.
        /// </summary>
        public Npc me;

        [JsonProperty] public NpcBaseData BaseData = new NpcBaseData();
        [JsonProperty] public List<string> BackStoryNames = new List<string>();
        [JsonProperty] public List<string> FeatureNames = new List<string>();
        [JsonProperty] public List<string> ExperienceList = new List<string>();
        // npc ID => Family, Friend or Enemy (NpcRandomMechine.MakeRelation)
        [JsonProperty] public Dictionary<int, string> Relations = new Dictionary<int, string>();
        [JsonProperty] public List<ModifierBase> Modifiers = new List<ModifierBase>();
        // property => AddV, AddP, BAddV, BAddP
        [JsonProperty] public Dictionary<string, float[]> Properties = new Dictionary<string, float[]>();
        [JsonProperty] public NpcMoodData MoodData = new NpcMoodData();
        [JsonProperty] public NpcSkillData SkillData = new NpcSkillData();
        [JsonProperty] public NpcPractice Practice = new NpcPractice();
        [JsonProperty] public NpcBodyData BodyData = new NpcBodyData();

        public void Bind(Npc npc)
        {
            me = npc;
            MoodData.Mgr = Practice.Mgr = BodyData.Mgr = this;
            BodyData.Build();
            // Saved modifiers get AfterLoad here; Enter is only called for modifiers newly added
            // through AddModifier.
            foreach (var m in Modifiers)
                m.AfterLoad(this);
        }

        /// <summary>The backstory: [0] childhood, [1] adult life (null while young).</summary>
        public NpcStoryDef[] BackStory
        {
            get
            {
                var rs = new NpcStoryDef[2];
                // Missing names leave null slots, and a third or later name is ignored.
                for (int i = 0; i < 2 && i < BackStoryNames.Count; i++)
                    rs[i] = NpcMgr.Instance.GetStoryDef(BackStoryNames[i]);
                return rs;
            }
        }

        /// <summary>
        /// Unknown trait names are dropped from the result but stay in FeatureNames.
        /// </summary>
        public List<NpcFeatureDef> FeatureList => FeatureNames.ConvertAll(n => NpcMgr.Instance.FeatureMgr.GetDef(n)).FindAll(f => f != null);

        /// <summary>A trait is kept by name and gives its modifier.</summary>
        public void AddFeature(NpcFeatureDef def)
        {
            // A null def or a trait already held is ignored, so a trait's modifier is added once.
            if (def == null || FeatureNames.Contains(def.Name))
                return;
            FeatureNames.Add(def.Name);
            // Without a bound npc the name is kept but the modifier is not added, and Bind does
            // not add it later.
            if (!string.IsNullOrEmpty(def.Modifier) && me != null)
                AddModifier(def.Modifier, 1f, false);
        }

        public float Perception => BaseData.GetValue(g_emNpcBasePropertyType.Perception);
        public float Physique => BaseData.GetValue(g_emNpcBasePropertyType.Physique);
        public float Charisma => BaseData.GetValue(g_emNpcBasePropertyType.Charisma);
        public float Intelligence => BaseData.GetValue(g_emNpcBasePropertyType.Intelligence);
        public float Luck => BaseData.GetValue(g_emNpcBasePropertyType.Luck);

        public float GetProperty(string name)
        {
            var def = PropertyMgr.Instance != null ? PropertyMgr.Instance.GetDef(name) : null;
            // An unknown property, or no PropertyMgr, starts from 0.
            float v = def != null ? def.BaseValue : 0f;
            if (Properties.TryGetValue(name, out float[] p))
                v = ((v + p[2]) * (1f + p[3]) + p[0]) * (1f + p[1]);
            return v;
        }

        public void ModifierProperty(string name, float addv, float addp, float baddv, float baddp)
        {
            // The first change to a name creates a zeroed slot. Later changes add to it, so
            // passing the negated values reverses an earlier call.
            if (!Properties.TryGetValue(name, out float[] p))
                Properties[name] = p = new float[4];
            p[0] += addv;
            p[1] += addp;
            p[2] += baddv;
            p[3] += baddp;
        }

        /// <summary>The same modifier again adds a stack; a new one enters.</summary>
        public ModifierBase AddModifier(string name, float scale, bool msg)
        {
            // Only valid modifiers match, so an invalidated one still in the list is replaced by a
            // fresh one. When stacking, scale and msg are ignored.
            var m = FindModifier(name);
            if (m != null)
            {
                m.AddStack();
                return m;
            }
            m = ModifierMgr.Instance.CreateModifier(name, scale);
            // A failed creation has already been logged by ModifierMgr.
            if (m == null)
                return null;
            Modifiers.Add(m);
            m.Enter(this);
            if (msg && EventMgr.Instance != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, me);
            return m;
        }

        public ModifierBase FindModifier(string name)
        {
            return Modifiers.Find(m => m.Name == name && m.IsVaild);
        }

        public void RemoveModifier(string name, bool msg)
        {
            var m = FindModifier(name);
            if (m == null)
                return;
            Modifiers.Remove(m);
            // IsVaild is cleared so FindModifier and IsJobBan stop matching it wherever it is
            // still referenced.
            m.IsVaild = false;
            if (msg && EventMgr.Instance != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, me);
        }

        public bool IsJobBan(g_emBehaviourWorkKind kind)
        {
            // Only valid modifiers with a def ban jobs.
            return Modifiers.Exists(m => m.IsVaild && m.def != null && m.def.BanJobs != null && m.def.BanJobs.Contains(kind));
        }

        public void AddAge(float v)
        {
            me.Age += v;
        }

        /// <summary>Body robbing: the soul (practice, traits, skills) moves here; keep is the part of the practice kept.</summary>
        public void TakeSoul(NpcPropertyMgr from, float keep)
        {
            // The practice comes from the source npc and is scaled by keep; e.g. keep 0.5 halves
            // its Value.
            Practice = from.Practice;
            Practice.Mgr = this;
            Practice.Value *= keep;
            // SkillData becomes the same object as the source's, while FeatureNames is copied into
            // a new list. Body, moods, modifiers and properties stay this npc's own.
            SkillData = from.SkillData;
            FeatureNames = new List<string>(from.FeatureNames);
        }

        public void Step(float dt)
        {
            // Walks backward so removing the current modifier does not skip the next; the Count
            // check stops the loop if a Step shrinks the list by more than one.
            for (int i = Modifiers.Count - 1; i >= 0 && i < Modifiers.Count; i--)
            {
                var m = Modifiers[i];
                m.Step(dt);
                if (!m.IsVaild)
                    Modifiers.Remove(m);
            }
            // Moods, body and practice step after the modifiers, in this order.
            MoodData.Step(dt);
            BodyData.Step(dt);
            Practice.Step(dt);
        }
    }
}
