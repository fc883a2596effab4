namespace XiaWorld
{
    /// <summary>
    /// The condition of a game action (World.CheckActionCondition, which allows every action for
    /// now).
    /// </summary>
    public class ActionCondition
    {
    }
}
