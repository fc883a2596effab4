namespace XiaWorld
{
    /// <summary>Sleeps (in its bed when it has one) until rested; waking (InterruptJob) ends it.</summary>
    public class JobSleep : JobBase
    {
        protected override void OnBegin()
        {
            BuildingThing bed = npc.Bed;
            if (bed != null && bed.IsValid)
                GoTo(bed.Key, false);
            AddToil((t, dt) =>
            {
                if (t.Time <= dt)
                    npc.PlayAnimation("Sleep", true);
                npc.Needs.AddNeedValue(g_emNeedType.Rest, dt * 0.5f);
                t.Progress = npc.Needs.GetNeedValue(g_emNeedType.Rest) / 100f;
                return t.Progress >= 1f ? 1 : 0;
            });
        }
    }
}
