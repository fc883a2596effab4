/*
 * Tracks an npc's body parts as a tree built from shared part definitions, together with the
 * damages dealt to them. AddDamage records a hit. Once that part's total reaches its limit, the
 * hit removes the part and its children and may kill. UpdateHealth then switches the npc between
 * normal and downed from the damage on parts still present. Step shrinks damages over time and
 * drops healed ones. Only Removed and Damages are saved; Parts is rebuilt by Build, and Mgr must
 * be set before damage is added.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// An npc's body: the parts of Settings/Npc/BodyParts.xml and the damages on them. A part
    /// whose damages reach its MaxHp is lost with the parts under it (its Flag is raised on the
    /// npc); losing a vital part kills. Damages heal slowly (lost parts don't come back); while
    /// their sum is DOWN or more the npc is downed (HealthState Dying) and cannot act.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NpcBodyData
    {
        public const float DOWN = 2f;
        /// <summary>
        /// Healing per unit of dt taken from each damage's Value; a damage of 1 heals away after
        /// 2000 seconds.
        /// </summary>
        public const float HEAL = 0.0005f;

        public class BodyPartDef
        {
            [XmlAttribute] public string Name;
            public string DisplayName;
            public g_emBodyPartKind Kind;
            public string Parent;
            public float MaxHp = 1f;
            public bool Vital;
            public g_emNpcSpecailFlag Flag;
        }

        public class NpcBodyPart
        {
            public BodyPartDef def;
            public NpcBodyPart Parent;
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class NpcDamage
        {
            [JsonProperty] public string Part;
            [JsonProperty] public string Name;
            [JsonProperty] public float Value;
            [JsonProperty] public string From;
        }

        public NpcPropertyMgr Mgr;
        public List<NpcBodyPart> Parts = new List<NpcBodyPart>();
        /// <summary>
        /// Names of lost parts; Pain, RandomPart and healing all skip parts and damages listed
        /// here.
        /// </summary>
        [JsonProperty] public List<string> Removed = new List<string>();
        [JsonProperty] public List<NpcDamage> Damages = new List<NpcDamage>();

        /// <summary>
        /// Parts are built in two passes, so a def may name a parent listed after it; a null or
        /// unknown Parent leaves the part a root.
        /// </summary>
        public void Build()
        {
            Parts.Clear();
            foreach (var d in NpcMgr.Instance.BodyParts)
                Parts.Add(new NpcBodyPart { def = d });
            foreach (var p in Parts)
                p.Parent = GetPart(p.def.Parent);
        }

        public NpcBodyPart GetPart(string name)
        {
            // Matches on the def name and returns the first match, or null.
            return name == null ? null : Parts.Find(p => p.def.Name == name);
        }

        public List<NpcBodyPart> RemovedParts => Parts.FindAll(p => Removed.Contains(p.def.Name));

        /// <summary>A random part still there, of the kind when one is given.</summary>
        public NpcBodyPart RandomPart(g_emBodyPartKind? kind = null)
        {
            var l = Parts.FindAll(p => !Removed.Contains(p.def.Name) && (kind == null || p.def.Kind == kind));
            return l.Count > 0 ? l[World.RandomRange(0, l.Count)] : null;
        }

        public float Pain
        {
            get
            {
                float v = 0f;
                foreach (var d in Damages)
                    v += Removed.Contains(d.Part) ? 0f : d.Value;
                return v;
            }
        }

        public NpcDamage AddDamage(NpcBodyPart part, string name, float value)
        {
            // A null part records nothing and returns null.
            if (part == null)
                return null;
            var d = new NpcDamage { Part = part.def.Name, Name = name, Value = value };
            Damages.Add(d);
            float sum = 0f;
            // The sum covers every damage on this part, the new one included; e.g. hits of 0.4 and
            // 0.7 on a part with MaxHp 1 make 1.1 and remove it.
            foreach (var o in Damages)
                sum += o.Part == d.Part ? o.Value : 0f;
            if (sum >= part.def.MaxHp)
            {
                RemovePart(part);
                // Losing a vital part kills and skips the health update.
                if (part.def.Vital)
                {
                    Kill();
                    return d;
                }
            }
            UpdateHealth();
            return d;
        }

        void RemovePart(NpcBodyPart part)
        {
            // Guards against removing a part twice, which also stops the recursion from listing a
            // name again.
            if (Removed.Contains(part.def.Name))
                return;
            Removed.Add(part.def.Name);
            if (part.def.Flag != g_emNpcSpecailFlag.None)
                Mgr.me.AddSpecialFlag(part.def.Flag);
            foreach (var p in Parts)
            {
                // Children are removed recursively, so every part attached below the lost one is
                // lost too.
                if (p.Parent == part)
                    RemovePart(p);
            }
        }

        public void Kill()
        {
            Mgr.me.Die();
        }

        void UpdateHealth()
        {
            Npc me = Mgr.me;
            // Dead npcs and npcs in Demon state keep their health state.
            if (me.IsDeath || me.HealthState == g_emNpcHealthState.Demon)
                return;
            g_emNpcHealthState s = Pain >= DOWN ? g_emNpcHealthState.Dying : g_emNpcHealthState.Normal;
            // Interrupts happen only on the change into Dying, not on each update while the npc is
            // already down.
            if (s != me.HealthState)
            {
                me.HealthState = s;
                if (s == g_emNpcHealthState.Dying)
                {
                    me.JobEngine.InterruptJob("Down", true);
                    me.FightBody.InterruptFight();
                }
            }
        }

        public void Step(float dt)
        {
            if (Damages.Count == 0)
                return;
            // Value is lowered inside the predicate, so healing and removal happen in one pass.
            // Damages on removed parts are left untouched and stay in the list.
            Damages.RemoveAll(d => !Removed.Contains(d.Part) && (d.Value -= HEAL * dt) <= 0f);
            UpdateHealth();
        }
    }
}
