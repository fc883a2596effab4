using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>A field: the plant its cells are sown with (PlantName; null = none yet); workers sow its empty cells.</summary>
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

        /// <summary>A cell of the field with no plant, once its plant is chosen, is to be sown.</summary>
        public bool NeedSow(int key)
        {
            return PlantName != null && m_lisGrids.Contains(key) && map.Things.GetThingAtGrid(key, g_emThingType.Plant) == null;
        }

        /// <summary>Each cell to be sown gets a Sow order (AreaMgr.Step calls it now and then).</summary>
        public void Sow()
        {
            foreach (var k in m_lisGrids)
            {
                if (NeedSow(k))
                {
                    CommandMgr.Instance.AddSingleCMD("Sow", k, k, ID);
                }
            }
        }
    }
}
