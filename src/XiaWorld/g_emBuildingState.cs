namespace XiaWorld
{
    public enum g_emBuildingState
    {
        // 1 to 5 are being built, 6 and above are finished, as ThingUICommandDefine reads them.
        Working = 6
    }
}
