namespace XiaWorld
{
    public enum g_emGridDir
    {
        // MapMaker.RandomLine casts the directions 1 to 7 from ints.
        None,
        Up,
        UpRight,
        Right,
        DownRight,
        Down,
        DownLeft,
        Left,
        UpLeft
    }
}
