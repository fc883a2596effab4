using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The breakthrough of the command's Npc (CommandBrokenNeck: where, in which building): it
    /// goes there, sits for the duration and its Practice breaks through (GoldLevel rises).
    /// Params[0] true: the god breakthrough. It is not broken off by work.
    /// </summary>
    public class JobBrokenNeck : JobBase
    {
        public const float Duration = 30f;

        public override bool CanInterrupt
        {
            get { return false; }
        }

        protected override void OnBegin()
        {
            bool god = GetParam(0, false);
            if (cmd.Key > 0 && cmd.Key != npc.Key)
                GoTo(cmd.Key, false);
            AddToil((t, dt) =>
            {
                if (t.Time <= dt)
                    npc.PlayAnimation("dazuo", true);
                t.Progress = Mathf.Clamp01(t.Time / Duration);
                return t.Time >= Duration ? 1 : 0;
            });
            AddToil((t, dt) =>
            {
                npc.PropertyMgr.Practice.BrokenNeck(god, cmd.Target as BuildingThing);
                cmd.FinishCommand(false);
                return 1;
            });
        }

        protected override void OnEnd(bool fail)
        {
            if (fail)
                cmd.FinishCommand(true);
        }
    }
}
