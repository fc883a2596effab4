namespace XiaWorld
{
    /// <summary>
    /// Pairs an item with a count.
    /// </summary>
    public class ItemLocation
    {
        /// <summary>
        /// 载体
        /// </summary>
        public ItemThing item;
        /// <summary>
        /// 数量
        /// </summary>
        public int Count;
    }
}
