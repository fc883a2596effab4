/*
 * Picks a flight target when the job begins. It sums, for every nearby body of another camp, the
 * vector pointing from that body to the npc. It scales the sum to fifteen cells, clamps the target
 * cell inside the map border and walks to a walkable cell near it.
 */
using UnityEngine;
using XiaWorld.Fight;

namespace XiaWorld
{
    /// <summary>Runs from the enemies around, about fifteen cells away from them.</summary>
    public class JobRunAway : JobBase
    {
        protected override void OnBegin()
        {
            GridMgr.Inst.Key2P(npc.Key, out int x, out int y);
            Vector3 away = Vector3.zero;
            foreach (g_emFightCamp camp in new[] { g_emFightCamp.Enemy, g_emFightCamp.Player, g_emFightCamp.Friend, g_emFightCamp.None })
            {
                // The npc's own camp is skipped, and player npcs also skip friendly bodies.
                if (camp == npc.Camp || npc.IsPlayerThing && camp == g_emFightCamp.Friend)
                    continue;
                foreach (FightBody b in FightMgr.Instance.GetFightBodyByRadius(camp, npc.Pos, 15f))
                    away += npc.Pos - b.BindThing.Pos;
            }
            // With nobody near, the sum is zero and has no direction to normalize, so a random
            // direction is used instead.
            if (away == Vector3.zero)
                away = new Vector3(World.RandomRange(-1f, 1f), World.RandomRange(-1f, 1f), 0f);
            away = away.normalized * 15f;
            int size = GridMgr.Inst.Size;
            // Clamping to 1..Size-2 keeps the target off the outermost ring of cells; e.g. x 3
            // with away.x -15 gives -12, clamped to 1.
            int to = GridMgr.Inst.P2Key(Mathf.Clamp(x + (int)away.x, 1, size - 2), Mathf.Clamp(y + (int)away.y, 1, size - 2));
            int key = npc.map.GetWalkableAround(to, 5);
            // Only a key above zero from GetWalkableAround is used; otherwise the npc heads for
            // the clamped cell itself.
            GoTo(key > 0 ? key : to, false);
        }
    }
}
