using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Practises at its practice place for a while, sitting there: each second is a second of
    /// practice, as shut-in practice (ClosedDoor) gives.
    /// </summary>
    public class JobPractice : JobBase
    {
        public const float Duration = 10f;

        protected override void OnBegin()
        {
            GoTo(npc.PracticePlace.Key, false);
            AddToil((t, dt) =>
            {
                if (t.Time <= dt)
                    npc.PlayAnimation("dazuo", true);
                npc.PropertyMgr.Practice.AddPractice(dt * WorkSpeed);
                t.Progress = Mathf.Clamp01(t.Time / Duration);
                return t.Time >= Duration ? 1 : 0;
            });
        }
    }
}
