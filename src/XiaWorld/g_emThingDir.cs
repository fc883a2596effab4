namespace XiaWorld
{
    public enum g_emThingDir
    {
        // Map draws a side as (g_emThingDir)World.RandomRange(1, 5): Up to Left are 1 to 4.
        None = 0,
        Up = 1,
        Right = 2,
        Down = 3,
        Left = 4
    }
}
