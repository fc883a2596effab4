using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// On an Npc: to the grid key (Pos) picked for it. One that can act walks there itself; a body
    /// that can't is carried there, as CommandBuryMe carries one to its grave.
    /// </summary>
    public class CommandMoveNpc : CommandCarry
    {
        protected override void Init(object[] objs)
        {
            if (objs.Length > 0 && objs[0] is int k)
                Key = k;
            if (!((Npc)Thing).CanDoAction)
            {
                Self = false;
                WorkKind = g_emBehaviourWorkKind.Carry;
                WorkTime = 2f;
            }
        }

        public override Vector3 Pos
        {
            get { return GridMgr.Inst.Grid2Postion(Key); }
        }

        public override int WorkKey
        {
            get { return Self ? Key : base.WorkKey; }
        }

        public override bool Touch
        {
            get { return false; }
        }

        public override int CarryTo(Npc npc)
        {
            return Key;
        }
    }
}
