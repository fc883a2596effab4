namespace XiaWorld
{
    /// <summary>
    /// Walks to beside the grid key Params[0] (Npc.FightMove: a fighter closing in on its target).
    /// </summary>
    public class JobMove : JobBase
    {
        protected override void OnBegin()
        {
            Desc = "移动";
            GoTo(GetParam(0, npc.Key), true);
        }
    }
}
