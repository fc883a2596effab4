/*
 * Picks and runs one job at a time for its NPC. At most one job waits in NextJob, and it starts
 * once the current job has ended or been interrupted. Step runs the current job first. Only when
 * the NPC is idle, able to act and not fighting does it search for work, and then at most every
 * half second; m_fIdle is that timer, and it is reset to zero whenever a job ends. Needs such as
 * rest and food are checked only for player NPCs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// An NPC's jobs (Npc.JobEngine, made with new JobEngine(npc); Npc.Step calls Step(dt) unless
    /// LockStep). It runs the current job; when idle it takes its own commands first, then work of
    /// its VIP kind, then open commands of no kind, then work of the enabled kinds in the order of
    /// its work plan; with none it sleeps when tired, or practises at its practice place. Saved
    /// with the Npc: the plan, the bans and the VIP kind.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class JobEngine
    {
        /// <summary>
        /// Not saved; set by the constructor that takes the Npc.
        /// </summary>
        public Npc npc;

        public JobBase CurJob { get; private set; }

        /// <summary>
        /// Only one job can wait; a newer BeginJob replaces the older one. It is not saved.
        /// </summary>
        private JobBase NextJob;

        // the work plan: kinds in priority order
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)] public List<g_emBehaviourWorkKind> Priority = new List<g_emBehaviourWorkKind>
        {
            g_emBehaviourWorkKind.OutFire, g_emBehaviourWorkKind.Treat, g_emBehaviourWorkKind.Build, g_emBehaviourWorkKind.Smithing,
            g_emBehaviourWorkKind.Handwork, g_emBehaviourWorkKind.Hunting, g_emBehaviourWorkKind.Plant, g_emBehaviourWorkKind.Mine,
            g_emBehaviourWorkKind.Cutoff, g_emBehaviourWorkKind.Carry, g_emBehaviourWorkKind.Clean,
        };

        /// <summary>
        /// Kinds turned off for this NPC; IsBehaviourEnable also checks the kinds banned by the
        /// NPC's properties.
        /// </summary>
        [JsonProperty] public List<g_emBehaviourWorkKind> Disabled = new List<g_emBehaviourWorkKind>();

        [JsonProperty] public g_emBehaviourWorkKind VipWork;

        /// <summary>
        /// Seconds until the next search for work.
        /// </summary>
        private float m_fIdle;

        public JobEngine()
        {
        }

        public JobEngine(Npc n)
        {
            npc = n;
        }

        public void BeginJob(JobBase job)
        {
            // A null job is ignored.
            if (job == null)
                return;
            if (CurJob == null)
                StartJob(job);
            else
            {
                // If the current job can be interrupted it ends now and the queued job starts on
                // the next Step; otherwise the queued job waits for the current one to finish.
                NextJob = job;
                if (CanInterruptJob())
                    InterruptJob();
            }
        }

        public void BeginJobImmediately(JobBase job)
        {
            // Forced, so even a job that cannot be interrupted is ended before the new one starts.
            InterruptJob("System", true);
            StartJob(job);
        }

        private void StartJob(JobBase job)
        {
            CurJob = job;
            if (job == null)
                return;
            job.Begin(npc);
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, npc);
        }

        public void InterruptJob(string reason = null, bool force = false)
        {
            // Without force, a job whose CanInterrupt is false is left running.
            if (CurJob == null || !force && !CurJob.CanInterrupt)
                return;
            JobBase job = CurJob;
            // CurJob is cleared before End, so Step no longer steps the ended job; an interrupted
            // job always ends as failed.
            CurJob = null;
            job.Interrupted = true;
            job.End(true);
            m_fIdle = 0f;
        }

        public bool IsInJob(string name = null)
        {
            return CurJob != null && (name == null || CurJob.Name == name);
        }

        public bool CanInterruptJob()
        {
            return CurJob == null || CurJob.CanInterrupt;
        }

        public void ChangeBehaviourEnable(g_emBehaviourWorkKind kind, bool enable)
        {
            // Removing first keeps at most one entry per kind.
            Disabled.Remove(kind);
            if (!enable)
                Disabled.Add(kind);
        }

        public bool IsBehaviourEnable(g_emBehaviourWorkKind kind)
        {
            return !Disabled.Contains(kind) && !npc.PropertyMgr.IsJobBan(kind);
        }

        public void SetVipWork(g_emBehaviourWorkKind kind)
        {
            VipWork = kind;
        }

        public void Step(float dt)
        {
            if (CurJob != null)
            {
                CurJob.Step(dt);
                // Checks CurJob again because the job's own step can clear or replace it.
                if (CurJob != null && CurJob.IsFinished)
                {
                    CurJob = null;
                    m_fIdle = 0f;
                }
            }
            if (CurJob != null)
                return;
            // A queued job starts only when no job is running, and starting it takes the whole
            // Step.
            if (NextJob != null)
            {
                JobBase job = NextJob;
                NextJob = null;
                StartJob(job);
                return;
            }
            m_fIdle -= dt;
            // Searches at most every 0.5 seconds, and not at all while the NPC cannot act or is
            // fighting.
            if (m_fIdle > 0f || !npc.CanDoAction || npc.FightBody != null && npc.FightBody.IsFighting)
                return;
            m_fIdle = 0.5f;
            // Needs apply only to player NPCs without FLAG_NONEED.
            bool needs = npc.IsPlayerThing && !npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_NONEED);
            // one called up (SysCallUp) doesn't go back to sleep while it lasts
            bool sleep = needs && npc.PropertyMgr.FindModifier("SysCallUp") == null;
            // Rest below 20 sleeps before any work is looked for; between 20 and 60 the NPC sleeps
            // only when no work is found.
            if (sleep && npc.Needs.GetNeedValue(g_emNeedType.Rest) < 20f)
            {
                StartJob(JobMgr.Instance.CreateJob("JobSleep", null));
                return;
            }
            // Adds an EatItem command instead of starting a job. The check for an existing one
            // stops duplicates from piling up while food stays below 30.
            if (needs && npc.Needs.GetNeedValue(g_emNeedType.Food) < 30f && CommandMgr.Instance.GetCommand(npc, "EatItem") == null)
            {
                // the hungry take the nearest food they may eat
                ItemThing food = npc.map.Things.FindItem(npc, 9999, null, npc.Key, false, it => it.EatAble() && it.AtG);
                if (food != null)
                    npc.AddCommand("EatItem", food);
            }
            Command c = FindWork();
            if (c != null)
                StartJob(c.MakeJob());
            else if (sleep && npc.Needs.GetNeedValue(g_emNeedType.Rest) < 60f)
                StartJob(JobMgr.Instance.CreateJob("JobSleep", null));
            else if (npc.PracticePlace != null)
                StartJob(JobMgr.Instance.CreateJob("JobPractice", null));
        }

        private Command FindWork()
        {
            CommandMgr mgr = CommandMgr.Instance;
            Command c = mgr.FindWork(npc, null);
            // NPCs that are not the player's only take their own commands.
            if (c != null || !npc.IsPlayerThing)
                return c;
            if (VipWork != g_emBehaviourWorkKind.None && (c = mgr.FindWork(npc, VipWork)) != null)
                return c;
            if ((c = mgr.FindWork(npc, g_emBehaviourWorkKind.None)) != null)
                return c;
            // Works through the plan in order, skipping kinds that are disabled or banned.
            foreach (g_emBehaviourWorkKind k in Priority)
            {
                if (IsBehaviourEnable(k) && (c = mgr.FindWork(npc, k)) != null)
                    return c;
            }
            return null;
        }
    }
}
