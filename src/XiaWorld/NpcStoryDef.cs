using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// A backstory (Settings/Npc/Stories.xml): Name is its title, Desc its text ({Name}, {Ta} are
    /// filled by GameDefine.GetFixedStory); Young ones are childhoods, the others adult lives.
    /// Experience names what the story left (NpcExperienceMgr applies it when the game begins).
    /// </summary>
    public class NpcStoryDef
    {
        [XmlAttribute] public string Name;
        public string Desc;
        public bool Young;
        public string Experience;
    }
}
