namespace XiaWorld
{
    /// <summary>
    /// An entry of the main window's build list (Settings/Ui/MainMenuList.txt), and the menu entry
    /// a mode was entered from (UILogicModeBase.MenuData).
    /// </summary>
    public class UIMainMenuListDef_Data
    {
        public string Name;
        public string Icon;
        // The list type (tab) it is under.
        public string Kind;
        public g_emUILogicMode Mode;
        // Build: the building def name; Command and Area: the index the mode is entered with.
        public string Param;
    }
}
