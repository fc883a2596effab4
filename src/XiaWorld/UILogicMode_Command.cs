namespace XiaWorld
{
    public class UILogicMode_Command : UILogicModeBase
    {
        public UILogicMode_Command()
        {
            Mode = g_emUILogicMode.Command;
        }
    }
}
