using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The cultivation defs, read at Init from Settings/Practice/: Gongs.xml (Gongs/List/Gong),
    /// Spells.xml (Spells/List/Spell, the charms' spells), Magics.xml (Magics/List/Magic),
    /// DanFormulas.xml (DanFormulas/List/DanFormula), SkillTree.xml (SkillTrees/List/SkillTree).
    /// </summary>
    public class PracticeMgr : IManagerModule
    {
        public static PracticeMgr Instance { get; private set; }

        DefDict<GongDef> m_mapGongs;
        DefDict<SpellDef> m_mapSpells;
        DefDict<MagicDef> m_mapMagics;

        public DefDict<DanFormulaDef> DanFormulaDefs { get; private set; }

        public DefDict<NpcSkillTreeDef> SkillTree { get; private set; }

        public override void Init()
        {
            Instance = this;
            m_mapGongs = DefFile.LoadDict<GongDef>("Gongs", "Gong", "Settings/Practice/Gongs.xml");
            m_mapSpells = DefFile.LoadDict<SpellDef>("Spells", "Spell", "Settings/Practice/Spells.xml");
            m_mapMagics = DefFile.LoadDict<MagicDef>("Magics", "Magic", "Settings/Practice/Magics.xml");
            DanFormulaDefs = DefFile.LoadDict<DanFormulaDef>("DanFormulas", "DanFormula", "Settings/Practice/DanFormulas.xml");
            SkillTree = DefFile.LoadDict<NpcSkillTreeDef>("SkillTrees", "SkillTree", "Settings/Practice/SkillTree.xml");
        }

        public List<string> GetAllGongName()
        {
            return new List<string>(m_mapGongs.Keys);
        }

        public GongDef GetGongDef(string name)
        {
            return m_mapGongs.GetDef(name);
        }

        public List<string> GetAllSpellName()
        {
            return new List<string>(m_mapSpells.Keys);
        }

        public SpellDef GetSpellDef(string name)
        {
            return m_mapSpells.GetDef(name);
        }

        public MagicDef GetMagicDef(string name)
        {
            return m_mapMagics.GetDef(name);
        }

        public DanFormulaDef GetDanFormulaDef(string name)
        {
            return DanFormulaDefs.GetDef(name);
        }

        /// <summary>
        /// Makes a charm: one item itemname (off the map) carrying the spell's effects, scaled by
        /// power, as its EquptData (what wearing it gives). No spell name = a random unlocked spell
        /// (notemp: only one without a drawing template). quality &lt; 0 = power (0..1); bind &gt; 0
        /// binds it to that npc; rate &gt;= 0 replaces the def's rate.
        /// </summary>
        public ItemThing RandomSpellItem(string itemname, string spell, float power, float quality = -1f, int bind = -1, bool notemp = false, int rate = -1)
        {
            SpellDef sdef = GetSpellDef(spell);
            if (sdef == null)
            {
                var names = new List<string>();
                foreach (var d in m_mapSpells.Values)
                {
                    if (d.UnLock > 0 && (!notemp || string.IsNullOrEmpty(d.Template)))
                        names.Add(d.Name);
                }
                if (names.Count > 0)
                    sdef = m_mapSpells[names[World.RandomRange(0, names.Count)]];
            }
            ItemThing item = ThingMgr.Instance.AddItemThing(0, itemname, World.Instance.map, 1, false);
            item.Quality = quality >= 0f ? quality : Mathf.Clamp01(power);
            if (rate >= 0)
                item.SetRate(rate);
            if (bind > 0)
                item.Bind2Npc = bind;
            item.EquptData = new Dictionary<string, float>();
            if (sdef != null && sdef.Effects != null)
            {
                foreach (var e in sdef.Effects)
                {
                    float v;
                    item.EquptData.TryGetValue(e.Name, out v);
                    item.EquptData[e.Name] = v + e.AddV * power;
                }
            }
            return item;
        }

        public override void Destroy()
        {
            Instance = null;
        }
    }
}
