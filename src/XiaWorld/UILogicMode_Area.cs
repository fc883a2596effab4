namespace XiaWorld
{
    public class UILogicMode_Area : UILogicModeBase
    {
        public UILogicMode_Area()
        {
            Mode = g_emUILogicMode.Area;
        }
    }
}
