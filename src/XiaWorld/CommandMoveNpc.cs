namespace XiaWorld
{
    /// <summary>On an Npc: walk to the grid key (Pos) picked for it.</summary>
    public class CommandMoveNpc : Command
    {
        public override bool Touch
        {
            get { return false; }
        }
    }
}
