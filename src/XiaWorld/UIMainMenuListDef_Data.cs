namespace XiaWorld
{
    /// <summary>
    /// The menu entry a mode was entered from; its icon marks the cursor while the mode runs.
    /// </summary>
    public class UIMainMenuListDef_Data
    {
        public string Icon;
    }
}
