using System.Collections.Generic;
using XiaWorld.Fight;

namespace XiaWorld
{
    /// <summary>
    /// On an Npc: refine the item (Pos) into a fabao of the label WorkParam2: it gets the base
    /// properties of that kind, by its quality, and the refiner's name.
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
            return base.IsValid() && Target != null && Target.IsValid;
        }

        public override void OnDone(Npc npc)
        {
            ItemThing item = (ItemThing)Target;
            var baseP = (g_emItemLable)WorkParam2 == g_emItemLable.FightFabao ? FightDefine.FightFaBaoBaseP : FightDefine.TreasureFabaoBaseP;
            item.EquptData = new Dictionary<string, float> { { "Lable", WorkParam2 } };
            foreach (var kv in baseP)
                item.EquptData[kv.Key.ToString()] = kv.Value * item.GetQualityEquipValue();
            item.Author = npc.GetName();
        }
    }
}
