/*
 * Keeps every command in one flat list that all lookups scan in full. AddCommand and AddSingleCMD
 * build commands through Command.Create and append them. FindWork picks the nearest command an Npc
 * may take. Step counts down wait timers every frame and, about once a second, finishes invalid
 * commands and clears takers that no longer work them. Instance exists only between Init and
 * Destroy.
 */
using System.Collections.Generic;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// The pool of open commands, kept by thing (and by grid key for single commands), from which
    /// NPCs take work. Invalid commands are dropped as the world steps.
    /// </summary>
    public class CommandMgr : IManagerModule
    {
        public static CommandMgr Instance { get; private set; }

        private List<Command> m_lisCommands = new List<Command>();

        /// <summary>
        /// Seconds since the last sweep in Step. With dt 0.4 it reaches 0.4, 0.8, then 1.2, so the
        /// sweep runs on every third step and the counter goes back to 0.
        /// </summary>
        private float m_fCheck;

        public override void Init()
        {
            Instance = this;
        }

        public override void Destroy()
        {
            m_lisCommands.Clear();
            Instance = null;
        }

        public Command AddCommand(Thing t, string name, object[] objs)
        {
            Command c = Command.Create(name, t, objs);
            m_lisCommands.Add(c);
            // Only commands on a thing raise ThingUpdate; one made with a null thing raises
            // nothing.
            if (t != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, t);
            return c;
        }

        // One command of a name at a grid key (a fire to put out...): an open one is kept.
        public Command AddSingleCMD(string name, int key, params object[] objs)
        {
            foreach (Command c in m_lisCommands)
            {
                // Only thingless commands at this exact key count. A finished one is passed over,
                // so a new command replaces it.
                if (c.Name == name && c.ThingID == 0 && c.Key == key && !c.Finished)
                    return c;
            }
            Command cmd = Command.Create(name, null, objs);
            cmd.Key = key;
            m_lisCommands.Add(cmd);
            return cmd;
        }

        public List<Command> GetCommands(Thing t, string name, bool vaild = true)
        {
            List<Command> rs = new List<Command>();
            foreach (Command c in m_lisCommands)
            {
                // t must not be null. A null name matches every name, and vaild false also returns
                // invalid and finished commands.
                if (c.ThingID == t.ID && (name == null || c.Name == name) && (!vaild || c.IsValid()))
                    rs.Add(c);
            }
            return rs;
        }

        public Command GetCommand(Thing t, string name)
        {
            foreach (Command c in m_lisCommands)
            {
                if (c.ThingID == t.ID && c.Name == name && !c.Finished)
                    return c;
            }
            return null;
        }

        public void RemoveCommand(Thing t, string name, bool fail = true)
        {
            // Works on the separate list GetCommands built, with validity ignored, so every
            // matching command is finished.
            foreach (Command c in GetCommands(t, name, false))
                c.FinishCommand(fail);
        }

        public void Remove(Command c)
        {
            m_lisCommands.Remove(c);
        }

        public int GetCount(string name)
        {
            int n = 0;
            foreach (Command c in m_lisCommands)
            {
                if (c.Name == name && c.IsValid())
                    n++;
            }
            return n;
        }

        // The open command nearest to npc that it may take: its own ones when kind is null,
        // otherwise those of that work kind.
        public Command FindWork(Npc npc, g_emBehaviourWorkKind? kind)
        {
            Command best = null;
            int bestd = int.MaxValue;
            foreach (Command c in m_lisCommands)
            {
                // A null kind lets only Self commands through; a given kind lets only non-Self
                // commands of that kind through.
                if (kind == null ? !c.Self : (c.Self || c.WorkKind != kind.Value))
                    continue;
                if (!c.CanTake(npc))
                    continue;
                // Keyless commands count as distance 0. One found after a keyed command at
                // distance 9 replaces it, while a tie keeps the earlier command because the test
                // is strict.
                int d = c.WorkKey > 0 ? GridMgr.Inst.sqrDistance(npc.Key, c.WorkKey) : 0;
                if (d < bestd && (c.WorkKey <= 0 || JobBase.TouchKey(npc, c.WorkKey, c.Touch) > 0))
                {
                    best = c;
                    bestd = d;
                }
            }
            return best;
        }

        public override void Step(float dt)
        {
            foreach (Command c in m_lisCommands)
            {
                if (c.WaitTime > 0f)
                    c.WaitTime -= dt;
            }
            m_fCheck += dt;
            if (m_fCheck < 1f)
                return;
            m_fCheck = 0f;
            // Loops over a snapshot, so the list can change during the sweep without breaking the
            // loop.
            foreach (Command c in m_lisCommands.ToArray())
            {
                if (!c.IsValid())
                    c.FinishCommand(true);
                else if (c.TakerID != 0)
                {
                    // the taker gave it up without ending its job (died, lost the job on load)
                    Npc n = ThingMgr.Instance.FindThingByID(c.TakerID) as Npc;
                    if (n == null || !n.IsValid || n.IsDeath || n.JobEngine.CurJob == null || n.JobEngine.CurJob.cmd != c)
                        c.TakerID = 0;
                }
            }
        }

        public override void Save(SL_GAME data)
        {
            // The list is copied but the commands are not, so saved entries are the live objects.
            data.CommandMgr = new List<Command>(m_lisCommands);
        }

        public override void AfterLoad(SL_GAME data)
        {
            // Cleared first so commands from the previous game are not mixed into the loaded ones.
            m_lisCommands.Clear();
            if (data.CommandMgr != null)
                m_lisCommands.AddRange(data.CommandMgr);
        }
    }
}
