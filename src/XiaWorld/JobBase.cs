/*
 * Runs a job for one NPC as a chain of toils: subclasses add toils in OnBegin, and each Step calls
 * the current toil's Act. The result moves on to the next toil, ends the job as failed, or keeps
 * waiting. Begin marks the job's command as taken by the NPC and End releases it; End runs only
 * once. GoTo and Wait build toils whose closures keep their own state between steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// A job is a list of toils an NPC runs in order: walk, work with progress, finish. JobMgr
    /// makes jobs by class name; the command and the params are those given to CreateJob.
    /// </summary>
    public abstract class JobBase
    {
        public class Toil
        {
            /// <summary>
            /// Progress is set by the toil's own Act (Wait fills it from 0 to 1); Time adds up the
            /// dt given to the toil.
            /// </summary>
            public float Progress;
            public float Time;
            // dt => 0 going on, 1 done, -1 failed
            public Func<Toil, float, int> Act;
        }

        /// <summary>
        /// Returned once the index passes the last toil, so GetCurToil never gives null; this one
        /// instance is shared by every job.
        /// </summary>
        private static readonly Toil NoToil = new Toil();

        public Npc npc;
        public Command cmd;
        public object[] Params;
        public bool IsFinished;
        public bool Interrupted;
        protected List<Toil> Toils = new List<Toil>();
        protected int ToilIndex;

        public string Name
        {
            get { return GetType().Name; }
        }

        public virtual bool CanInterrupt
        {
            get { return true; }
        }

        // Work speed: GameMain.QuickWork makes work ten times faster.
        protected static float WorkSpeed
        {
            get { return GameMain.Instance != null && GameMain.Instance.QuickWork ? 10f : 1f; }
        }

        protected T GetParam<T>(int i, T def)
        {
            // A pattern match with no conversion: a missing, null or wrongly typed param gives
            // def, so an int read as a float gives def, which is why GetFloat exists.
            return Params != null && i < Params.Length && Params[i] is T v ? v : def;
        }

        protected float GetFloat(int i, float def)
        {
            if (Params == null || i >= Params.Length || Params[i] == null)
                return def;
            // Accepts any numeric boxing; e.g. an int 3 gives 3f, while a string "3" gives def.
            return Params[i] is float || Params[i] is int || Params[i] is double ? Convert.ToSingle(Params[i]) : def;
        }

        public void Begin(Npc n)
        {
            npc = n;
            if (cmd != null)
                cmd.TakerID = n.ID;
            OnBegin();
        }

        protected abstract void OnBegin();

        public Toil GetCurToil()
        {
            return ToilIndex < Toils.Count ? Toils[ToilIndex] : NoToil;
        }

        public void Step(float dt)
        {
            if (IsFinished)
                return;
            // A job with no toils ends as a success on its first step.
            if (ToilIndex >= Toils.Count)
            {
                End(false);
                return;
            }
            Toil t = Toils[ToilIndex];
            // Time is added before Act, so on its first call a toil sees Time equal to dt.
            t.Time += dt;
            int rs = t.Act(t, dt);
            if (rs < 0)
                End(true);
            else if (rs > 0 && ++ToilIndex >= Toils.Count)
                End(false);
        }

        public void End(bool fail)
        {
            // Later calls are ignored, so OnEnd runs only once.
            if (IsFinished)
                return;
            IsFinished = true;
            // Releases the command only if this NPC still holds it.
            if (cmd != null && npc != null && cmd.TakerID == npc.ID)
                cmd.TakerID = 0;
            OnEnd(fail);
        }

        protected virtual void OnEnd(bool fail)
        {
        }

        protected void AddToil(Func<Toil, float, int> act)
        {
            Toils.Add(new Toil { Act = act });
        }

        // Walks one cell at a time along Map.PathFind's path (a straight line where there is no
        // path) to key, or beside it when touch is set.
        protected void GoTo(Func<int> getkey, bool touch)
        {
            // This path state belongs to this one toil and lasts across steps.
            List<int> path = null;
            int pathi = 0, dest = 0;
            float move = 0f;
            AddToil((t, dt) =>
            {
                int key = getkey();
                // A key of 0 or less, or an invalid one, fails the job.
                if (key <= 0 || !GridMgr.Inst.KeyVaild(key))
                    return -1;
                // Plans again whenever getkey gives a new destination, so the walk can follow a
                // moving key.
                if (path == null || dest != key)
                {
                    dest = key;
                    int to = touch ? TouchKey(npc, key) : key;
                    path = to > 0 ? npc.map.PathFind(npc, to) : null;
                    // Copies the path so the edits below never touch the list PathFind returned.
                    path = path != null ? new List<int>(path) : new List<int>();
                    pathi = 0;
                    // With no path, the toil walks the straight line from Line, which ignores
                    // obstacles.
                    if (path.Count == 0)
                        path.AddRange(Line(npc.Key, touch && to > 0 ? to : key));
                }
                // Four cells a second; e.g. with dt 0.1, move is 0.4, 0.8, then 1.2, so a cell is
                // taken on the third step and 0.2 carries over.
                move += dt * 4f;
                while (true)
                {
                    // Arrival is checked before moving, so an NPC already in place succeeds at
                    // once; && binds before ||.
                    if (npc.Key == key && !touch || touch && IsTouch(npc.Key, key))
                        return 1;
                    // Skips path cells equal to the NPC's current cell.
                    while (pathi < path.Count && path[pathi] == npc.Key)
                        pathi++;
                    // Running out of path without arriving fails the job.
                    if (pathi >= path.Count)
                        return -1;
                    if (move < 1f)
                        return 0;
                    move -= 1f;
                    // Jumps one cell; the loop takes several cells in one step when move has built
                    // up past 2.
                    npc.SetPostion(path[pathi++]);
                }
            });
        }

        protected void GoTo(int key, bool touch)
        {
            GoTo(() => key, touch);
        }

        protected static bool IsTouch(int a, int b)
        {
            // Touching means the same cell or one of b's neighbours.
            return a == b || GridMgr.Inst.GetNeighbor(b).Contains(a);
        }

        // The cell beside key that npc can reach, nearest to it (0 = none); key itself when
        // walkable and reachable and touch is not needed.
        public static int TouchKey(Npc npc, int key, bool touch = true)
        {
            // When touching is not needed, or the NPC already touches the cell, the result is key
            // if the cell can be reached or is already touched, else 0.
            if (!touch || IsTouch(npc.Key, key))
                return npc.map.PathFind(npc, key, true) != null || IsTouch(npc.Key, key) ? key : 0;
            int rs = 0, best = int.MaxValue;
            foreach (int k in GridMgr.Inst.GetNeighbor(key))
            {
                // Picks the reachable neighbour nearest to the NPC by squared distance; on a tie
                // the first one is kept.
                int d = GridMgr.Inst.sqrDistance(npc.Key, k);
                if (d < best && npc.map.PathFind(npc, k, true) != null)
                {
                    rs = k;
                    best = d;
                }
            }
            return rs;
        }

        private static List<int> Line(int from, int to)
        {
            List<int> rs = new List<int>();
            // Steps diagonally while both x and y differ, then straight; the start cell is left
            // out and the end cell included, e.g. (0,0) to (3,1) gives (1,1), (2,1), (3,1).
            GridMgr.Inst.Key2P(from, out int x, out int y);
            GridMgr.Inst.Key2P(to, out int tx, out int ty);
            while (x != tx || y != ty)
            {
                x += Math.Sign(tx - x);
                y += Math.Sign(ty - y);
                rs.Add(GridMgr.Inst.P2Key(x, y));
            }
            return rs;
        }

        // Stays for time seconds (game time), playing anim.
        protected void Wait(float time, string anim)
        {
            AddToil((t, dt) =>
            {
                // The animation starts only on the toil's first call, when Time is still at most
                // dt.
                if (t.Time <= dt && !string.IsNullOrEmpty(anim))
                    npc.PlayAnimation(anim, true);
                // A time of zero or less finishes on the first step with Progress 1.
                t.Progress = time > 0f ? Mathf.Clamp01(t.Time / time) : 1f;
                return t.Time >= time ? 1 : 0;
            });
        }
    }
}
