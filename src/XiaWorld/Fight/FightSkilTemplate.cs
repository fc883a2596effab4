/*
 * Loads the skill defs from their XML file in Init and looks them up by name until Destroy empties
 * them.
 */
namespace XiaWorld.Fight
{
    /// <summary>
    /// The fight skill defs, read from Settings/Fight/FightSkills.xml by name.
    /// </summary>
    public class FightSkilTemplate : IManagerModule
    {
        private DefDict<FightSkillDef> m_mapDefs = new DefDict<FightSkillDef>();

        public override void Init()
        {
            // Replaces the dictionary, so calling Init again reloads every def.
            m_mapDefs = DefFile.LoadDict<FightSkillDef>("FightSkills", "Skill", "Settings/Fight/FightSkills.xml");
        }

        public FightSkillDef GetDef(string name)
        {
            return m_mapDefs.GetDef(name);
        }

        public override void Destroy()
        {
            m_mapDefs.Clear();
        }
    }
}
