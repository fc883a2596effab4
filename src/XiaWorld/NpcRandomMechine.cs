using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Makes npcs: RandomNpc rolls one of a race (sex, name, age, base stats, potential, skills,
    /// backstory and its experiences, traits) and registers it with ThingMgr, off the map
    /// (NpcMgr.AddNpc places it). A seed other than 0 gives the same npc every time. An instance
    /// rolls the disciples a new game begins with and shows them in Wnd_NpcGentrate.
    /// </summary>
    public class NpcRandomMechine
    {
        static System.Random s_Rand;

        public List<Npc> Npcs = new List<Npc>();

        /// <summary>count disciples for the new game; with lead the first one leads them.</summary>
        public NpcRandomMechine(int count, bool lead)
        {
            for (int i = 0; i < count; i++)
                Npcs.Add(RandomNpc());
            if (lead && Npcs.Count > 0)
                Npcs[0].IsLead = true;
            Wnd_NpcGentrate.Instance.ShowOrUpdate(Npcs);
        }

        static int R(int min, int max)
        {
            return s_Rand != null ? s_Rand.Next(min, max) : World.RandomRange(min, max);
        }

        static float R(float min, float max)
        {
            return s_Rand != null ? min + (float)s_Rand.NextDouble() * (max - min) : World.RandomRange(min, max);
        }

        static T Pick<T>(List<T> l)
        {
            return l.Count > 0 ? l[R(0, l.Count)] : default(T);
        }

        public static Npc RandomNpc()
        {
            return RandomNpc("Human");
        }

        public static Npc RandomNpc(string race)
        {
            return RandomNpc(race, (g_emNpcSex)R(0, 2), 0, null, null, null, true);
        }

        /// <summary>
        /// race: a race or npc def name; lastname/firstname null = rolled; features: the traits
        /// to give (null = rolled); checkre: a name of a remembered person makes it that person
        /// again (Reaincarnate).
        /// </summary>
        public static Npc RandomNpc(string race, g_emNpcSex sex, int seed, List<string> features, string lastname, string firstname, bool checkre)
        {
            NpcRaceDef rdef = NpcMgr.Instance.GetRaceDef(race);
            ThingDef def = ThingMgr.Instance.GetDef(g_emThingType.Npc, race) ?? (rdef != null ? ThingMgr.Instance.GetDef(g_emThingType.Npc, rdef.ThingDef) : null);
            if (def == null)
            {
                KLog.Err("No npc def " + race);
                return null;
            }
            s_Rand = seed != 0 ? new System.Random(seed) : null;
            bool wise = rdef == null || rdef.RaceType == g_emNpcRaceType.Wisdom;
            var npc = new Npc { Sex = sex };
            float maxage = rdef != null ? rdef.MaxAge : 80f;
            npc.Age = wise ? R(16f, 40f) : R(1f, maxage / 2f);
            if (wise)
            {
                npc.LastName = lastname ?? Pick(NpcMgr.Instance.GetNames("Last"));
                npc.FristName = firstname ?? Pick(NpcMgr.Instance.GetNames(sex == g_emNpcSex.Female ? "Female" : "Male"));
            }
            var pm = npc.PropertyMgr;
            for (int i = 0; i < 5; i++)
                pm.BaseData.Values[i] = R(1, 11);
            pm.Practice.Potential = R(1f, 6f);
            ThingMgr.Instance.AddThing(npc, def, null);
            if (wise)
            {
                pm.SkillData.AddSkillExp(g_emNpcSkillType.Manual, R(0f, 1000f));
                pm.SkillData.AddSkillExp(g_emNpcSkillType.Medicine, R(0f, 1000f));
                var young = NpcMgr.Instance.Stories.FindAll(s => s.Young);
                var adult = NpcMgr.Instance.Stories.FindAll(s => !s.Young);
                AddStory(npc, Pick(young));
                if (npc.Age >= 20f)
                    AddStory(npc, Pick(adult));
                if (features != null)
                    features.ForEach(f => pm.AddFeature(NpcMgr.Instance.FeatureMgr.GetDef(f)));
                else
                {
                    var all = new List<NpcFeatureDef>(NpcMgr.Instance.FeatureMgr.Defs.Values);
                    for (int n = R(0, 3); n > 0 && all.Count > 0; n--)
                    {
                        var f = Pick(all);
                        all.Remove(f);
                        pm.AddFeature(f);
                    }
                }
                if (checkre)
                {
                    var re = NpcMgr.Instance.Reincarnates.Find(r => r.LastName == npc.LastName && r.FristName == npc.FristName);
                    if (re != null)
                        npc.Reaincarnate = re.ID;
                }
            }
            s_Rand = null;
            return npc;
        }

        static void AddStory(Npc npc, NpcStoryDef s)
        {
            if (s == null)
                return;
            npc.PropertyMgr.BackStoryNames.Add(s.Name);
            if (!string.IsNullOrEmpty(s.Experience))
                npc.PropertyMgr.ExperienceList.Add(s.Experience);
        }

        /// <summary>The remembered person id, made again with its realm and gong and full of ling.</summary>
        public static Npc MakeReincarnateNpc(int id)
        {
            var data = NpcMgr.Instance.GetReincarnateData(id);
            if (data == null)
                return RandomNpc();
            Npc npc = RandomNpc(data.Race ?? "Human", data.Sex, 0, null, data.LastName, data.FristName, false);
            npc.Reaincarnate = id;
            npc.ChangeRank(g_emNpcRank.Disciple, true, false);
            var p = npc.PropertyMgr.Practice;
            p.GongName = data.Gong;
            p.GongStateLevel = data.GongStateLevel;
            if (p.GongStateLevel >= 3)
                p.GoldLevel = 1;
            npc.AddLing(npc.MaxLing);
            return npc;
        }

        /// <summary>
        /// Ties npcs[index] to the others (all: to each, else to each with a chance of 3 in 10):
        /// family when they share a last name, else friend or foe.
        /// </summary>
        public static void MakeRelation(int index, Npc[] npcs, bool all)
        {
            Npc a = npcs[index];
            for (int i = 0; i < npcs.Length; i++)
            {
                Npc b = npcs[i];
                if (b == a || !all && !World.RandomRate(0.3f))
                    continue;
                string r = !string.IsNullOrEmpty(a.LastName) && a.LastName == b.LastName ? "Family" : World.RandomRate(0.7f) ? "Friend" : "Enemy";
                a.PropertyMgr.Relations[b.ID] = r;
                b.PropertyMgr.Relations[a.ID] = r;
            }
        }

        /// <summary>count npcs of the race, each the best of level + 1 rolls; from level 3 they practise.</summary>
        public static List<Npc> RandomBestNpcs(string race, int count, int level)
        {
            var rs = new List<Npc>();
            for (int i = 0; i < count; i++)
            {
                Npc best = null;
                for (int k = 0; k <= level; k++)
                {
                    Npc n = RandomNpc(race);
                    if (best == null || Score(n) > Score(best))
                    {
                        if (best != null)
                            ThingMgr.Instance.RemoveThing(best, false, false);
                        best = n;
                    }
                    else
                        ThingMgr.Instance.RemoveThing(n, false, false);
                }
                if (level >= 3)
                    best.PropertyMgr.Practice.SetGrade(level / 3 - 1, level % 3, 0f);
                rs.Add(best);
            }
            return rs;
        }

        static float Score(Npc n)
        {
            float v = n.PropertyMgr.Practice.Potential * 2f;
            for (int i = 0; i < 5; i++)
                v += n.PropertyMgr.BaseData.GetValue((g_emNpcBasePropertyType)i);
            return v;
        }
    }
}
