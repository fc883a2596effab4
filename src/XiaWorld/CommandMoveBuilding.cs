using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// On a building: move it to the new place build mode laid out (MoveToID, the building placed
    /// there); done when the building is idle and someone has moved it. Cancelled, the blueprint
    /// goes too.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommandMoveBuilding : Command
    {
        public int MoveToID
        {
            get { return TargetID; }
        }

        public override bool IsValid()
        {
            return base.IsValid() && Target != null && Target.IsValid;
        }

        public override int WorkKey
        {
            get { return Thing.Key; }
        }

        public override void OnDone(Npc npc)
        {
            BuildingThing to = Target as BuildingThing;
            to.BuildingState = g_emBuildingState.Working;
            ThingMgr.Instance.RemoveThing(Thing);
        }

        protected override void OnFinish(bool fail)
        {
            if (fail)
                ThingMgr.Instance.RemoveThing(Target);
        }
    }
}
