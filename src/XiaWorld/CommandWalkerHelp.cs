using Newtonsoft.Json;
using XiaWorld.Fight;

namespace XiaWorld
{
    /// <summary>
    /// The commands on a walker (WalkerAccept, WalkerHelp, WalkerPersuade, WalkerExpel): someone
    /// (the bound persuader, BindNpc, when set) goes to the walker and takes it in, helps it,
    /// persuades it to join or sends it away.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommandWalkerHelp : Command
    {
        [JsonProperty] public int BindNpc;

        public override bool CanTake(Npc npc)
        {
            return base.CanTake(npc) && (BindNpc == 0 || npc.ID == BindNpc) && !npc.IsVistor;
        }

        public override void OnDone(Npc npc)
        {
            Npc walker = Thing as Npc;
            walker.RemoveSpecialFlag(g_emNpcSpecailFlag.WaitHelping);
            switch (Name)
            {
                case "WalkerAccept":
                    Join(walker);
                    break;
                case "WalkerHelp":
                    walker.Needs.AddNeedValue(g_emNeedType.Food, 50f);
                    walker.LeaveMap();
                    break;
                case "WalkerPersuade":
                    if (World.RandomRate(npc.GetProperty("SocialContactBaseSuccess")))
                        Join(walker);
                    else
                        walker.LeaveMap();
                    break;
                case "WalkerExpel":
                    walker.LeaveMap();
                    break;
            }
        }

        private static void Join(Npc walker)
        {
            walker.SetCamp(g_emFightCamp.Player);
            walker.ChangeRank(g_emNpcRank.Worker, true, true, walker.JobEngine.IsInJob("JobWaitHelp"));
        }
    }
}
