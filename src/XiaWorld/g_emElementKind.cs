namespace XiaWorld
{
    public enum g_emElementKind
    {
        // Jin to Tu are 1 to 5 and Chaos 6: they index element arrays in Map and ElementMapData.
        None = 0,
        Jin = 1,
        Mu = 2,
        Shui = 3,
        Huo = 4,
        Tu = 5,
        Chaos = 6
    }
}
