namespace XiaWorld
{
    /// <summary>
    /// A closed room (Map.CheckRoom). Its beauty is the mean of its cells' beauty; its temperature
    /// is the outside one plus the mean warmth of the heat sources inside, both taken at UpdateRoom
    /// (AreaMgr runs it every few seconds).
    /// </summary>
    public class AreaRoom : AreaBase
    {
        float m_fHeat;

        public float BeautyValue { get; private set; }

        public float Temperature => map.GetGlobleTemperature() + m_fHeat;

        public void UpdateRoom()
        {
            if (m_lisGrids.Count == 0)
            {
                return;
            }
            float beauty = 0f, heat = 0f;
            foreach (var k in m_lisGrids)
            {
                beauty += map.Effect.GetEffect(k, g_emMapEffectKind.Beauty, map.GetBaseBeauty(k));
                heat += map.Effect.GetEffect(k, g_emMapEffectKind.Tempture, 0f);
            }
            BeautyValue = beauty / m_lisGrids.Count;
            m_fHeat = heat / m_lisGrids.Count;
        }
    }
}
