/*
 * Works on the order the building's ProduceMachine exposes as CurTask. Step tops up requests: for
 * each cost entry, the shortfall is the total need minus what the Bag holds minus what it has
 * already requested, and it is filled from free, actable items on the same map. Ready checks the
 * Bag alone against the total need, and Consume removes the total need from the Bag.
 */
using UnityEngine;
using XiaWorld.BuildingProduce;

namespace XiaWorld
{
    /// <summary>
    /// Feeds a building's head production order: asks (Bag.AddBegItem) for the cost items found on
    /// the map that are not yet in the building's Bag; Ready once all are there; Consume uses them.
    /// </summary>
    public class DriveMachine
    {
        BuildingThing building;

        public DriveMachine(BuildingThing b)
        {
            building = b;
        }

        public bool Ready
        {
            get
            {
                var task = building.ProduceMachine.CurTask;
                if (task == null)
                    return false;
                var cost = task.thingDef.Item.BeMade?.CostItems;
                // An item with no cost list is ready as soon as an order exists.
                if (cost == null)
                    return true;
                foreach (var g in cost)
                {
                    // The need scales with the order's count; for example, 2 wood per item with
                    // Count 3 needs 6.
                    if (building.Bag.GetCount(g.Name) < g.Count * task.Count)
                        return false;
                }
                return true;
            }
        }

        public void Step(float dt)
        {
            var task = building.ProduceMachine.CurTask;
            var cost = task?.thingDef.Item.BeMade?.CostItems;
            if (cost == null)
                return;
            foreach (var g in cost)
            {
                // Amounts already requested count as covered, so Step does not request them again;
                // for example, a need of 6 with 2 in the bag and 3 requested leaves 1.
                int need = g.Count * task.Count - building.Bag.GetCount(g.Name) - building.Bag.GetBegCount(g.Name);
                if (need <= 0)
                    continue;
                var list = ThingMgr.Instance.GetThingList(g_emThingType.Item);
                if (list == null)
                    continue;
                foreach (var t in list)
                {
                    var item = t as ItemThing;
                    if (need <= 0)
                        break;
                    // Skips items of another def, items whose AtG or Actable is false, items with
                    // no free count, and items on another map.
                    if (item.def.Name != g.Name || !item.AtG || !item.Actable || item.FreeCount <= 0 || item.map != building.map)
                        continue;
                    // Requests only what is still needed, capped by the item's free count, so one
                    // need can be spread over several stacks.
                    int c = Mathf.Min(need, item.FreeCount);
                    building.Bag.AddBegItem(item, c, null);
                    need -= c;
                }
            }
        }

        public void Consume(BuildingProduceData task)
        {
            // Removes the whole order's cost in one call; an item with no cost list uses nothing.
            var cost = task.thingDef.Item.BeMade?.CostItems;
            if (cost != null)
                foreach (var g in cost)
                    building.Bag.RemoveItem(g.Name, g.Count * task.Count);
        }
    }
}
