using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>A field: the plant its cells are sown with (PlantName; null = none yet).</summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AreaPlant : AreaBase
    {
        [JsonProperty] string m_sPlantName;

        public bool IsDisciple => def.IsDisciple;

        public string PlantName
        {
            get { return m_sPlantName; }
            set
            {
                m_sPlantName = value;
                EventMgr.Instance.EventTrigger(g_emEvent.AreaUpdate, null, this);
            }
        }
    }
}
