namespace XiaWorld
{
    /// <summary>The esoterica templates and the system esoterica (by ID), read at Init.</summary>
    public class EsotericaMgr : IManagerModule
    {
        public static EsotericaMgr Instance { get; private set; }

        DefDict<EsoteriacDef> m_mapTemplates;
        DefDict<EsotericaData> m_mapSys;

        public override void Init()
        {
            Instance = this;
            m_mapTemplates = DefFile.LoadDict<EsoteriacDef>("Esoteriacs", "Esoteriac", "Settings/Practice/EsotericaTemplates.xml");
            m_mapSys = DefFile.LoadDict<EsotericaData>("Esotericas", "Esoterica", "Settings/Practice/Esoterica.xml");
        }

        public EsoteriacDef GetEsotericaTemplate(string tid)
        {
            return m_mapTemplates.GetDef(tid);
        }

        public EsotericaData GetSysEsoterica(string id)
        {
            return m_mapSys.GetDef(id);
        }

        /// <summary>Any esoterica by ID (items and npcs keep the ID): all of them are system ones.</summary>
        public EsotericaData GetEsoterica(string id)
        {
            return GetSysEsoterica(id);
        }

        public override void Destroy()
        {
            Instance = null;
        }
    }
}
