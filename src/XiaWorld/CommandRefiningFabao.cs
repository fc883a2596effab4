using System.Collections.Generic;
using XiaWorld.Fight;

namespace XiaWorld
{
    /// <summary>
    /// On an Npc: refine the item (Pos) at the nearest Refining building into a fabao of the label
    /// WorkParam2, for Rate² × 500 ling, at the success rate the picking showed: it gets that label
    /// and the base properties of that kind (EquptData), by its quality, and the refiner's name.
    /// </summary>
    public class CommandRefiningFabao : Command
    {
        protected override void Init(object[] objs)
        {
            WorkParam2 = objs.Length > 0 && objs[0] is g_emItemLable l ? (int)l : 0;
            if (objs.Length > 1 && objs[1] is Thing t)
                TargetID = t.ID;
        }

        public override bool IsValid()
        {
            return base.IsValid() && Target != null && Target.IsValid && WorkKey > 0;
        }

        public override int WorkKey
        {
            get
            {
                BuildingThing b = Thing.map.Things.FindBuilding(null, 9999, "Refining", Thing.Key, true);
                return b != null ? b.Key : 0;
            }
        }

        public override bool Touch => true;

        public override void OnDone(Npc npc)
        {
            ItemThing item = (ItemThing)Target;
            // the ling is spent; the success rate the picking showed is rolled
            npc.AddLing(-item.Rate * item.Rate * 500);
            if (!World.RandomRate(GameDefine.RefiningRate(npc, item.Rate)))
                return;
            var baseP = (g_emItemLable)WorkParam2 == g_emItemLable.FightFabao ? FightDefine.FightFaBaoBaseP : FightDefine.TreasureFabaoBaseP;
            item.EquptData = new Dictionary<string, float> { { "Lable", WorkParam2 } };
            foreach (var kv in baseP)
                item.EquptData[kv.Key.ToString()] = kv.Value * item.GetQualityEquipValue();
            item.Author = npc.GetName();
        }
    }
}
