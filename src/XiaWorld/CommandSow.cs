namespace XiaWorld
{
    /// <summary>On a cell (Key) of a field (WorkParam2: its ID) still to be sown: sow the field's plant there.</summary>
    public class CommandSow : Command
    {
        public AreaPlant Field
        {
            get { return AreaMgr.Instance.FindAreaByID(WorkParam2) as AreaPlant; }
        }

        public override bool IsValid()
        {
            return !Finished && Field != null && Field.NeedSow(Key);
        }

        public override void OnDone(Npc npc)
        {
            ThingMgr.Instance.AddPlantThing(Key, Field.PlantName, npc.map);
        }
    }
}
