namespace XiaWorld
{
    public class UILogicMode_Build : UILogicModeBase
    {
        public UILogicMode_Build()
        {
            Mode = g_emUILogicMode.Build;
        }
    }
}
