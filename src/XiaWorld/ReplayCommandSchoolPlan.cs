/*
 * Records the school's daily schedule together with its food and auto-cook settings, and replays
 * them into SchoolMgr.
 */
using System.IO;
using UnityEngine;

namespace XiaWorld
{
    public class ReplayCommandSchoolPlan : ReplayData
    {
        private int FoodIndex;
        private bool AutoCook;
        /// <summary>
        /// One entry per slot index given to SetPlan; a record being read fills these 24 entries.
        /// </summary>
        private g_emTimePlanning[] plans = new g_emTimePlanning[24];

        public ReplayCommandSchoolPlan()
        {
        }

        public ReplayCommandSchoolPlan(g_emTimePlanning[] p, int f, bool a) : base(g_emReplayDataType.SchoolPlan)
        {
            plans = p;
            FoodIndex = f;
            AutoCook = a;
        }

        public override void Do()
        {
            for (var i = 0; i < plans.Length; i++)
            {
                SchoolMgr.Instance.SetPlan(i, plans[i]);
            }

            // FoodIndex is clamped into 0..2, so 5 becomes 2 and -1 becomes 0.
            SchoolMgr.Instance.FoodIndex = Mathf.Clamp(FoodIndex, 0, 2);
            SchoolMgr.Instance.AutoCook = AutoCook;
        }


        protected override void OnRead(BinaryReader br)
        {
            // Reads exactly plans.Length values, which is 24 for a record created for reading.
            for (var i = 0; i < plans.Length; i++)
            {
                plans[i] = (g_emTimePlanning) br.ReadInt32();
            }

            FoodIndex = br.ReadInt32();
            AutoCook = br.ReadBoolean();
        }

        protected override void OnWrite(BinaryWriter bw)
        {
            for (var i = 0; i < plans.Length; i++)
            {
                bw.Write((int) plans[i]);
            }

            bw.Write(FoodIndex);
            bw.Write(AutoCook);
        }
    }
}
