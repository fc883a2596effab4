namespace XiaWorld
{
    /// <summary>One cost put on an A* node; the node's cost is the sum of its units.</summary>
    public class AStarUnit
    {
        public int Cost { get; private set; }

        public void SetCost(int cost)
        {
            Cost = cost;
        }
    }
}
