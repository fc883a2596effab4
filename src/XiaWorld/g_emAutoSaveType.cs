namespace XiaWorld
{
    public enum g_emAutoSaveType
    {
        // MainManager.DoAutoSave(q): 0 resumes play, 1 returns to the menu, 2 quits.
        Quit = 2
    }
}
