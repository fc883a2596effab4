/*
 * Builds a job object at run time from a type name in the XiaWorld namespace, then hands it the
 * command and the extra arguments. Init and Destroy set and clear the shared Instance.
 */
using System;

namespace XiaWorld
{
    /// <summary>
    /// Makes jobs by class name (XiaWorld.JobXxx) with their command and params.
    /// </summary>
    public class JobMgr : IManagerModule
    {
        public static JobMgr Instance { get; private set; }

        public override void Init()
        {
            Instance = this;
        }

        public override void Destroy()
        {
            Instance = null;
        }

        public JobBase CreateJob(string name, Command cmd, params object[] objs)
        {
            Type type = Type.GetType("XiaWorld." + name);
            // An unknown name, or a type that does not derive from JobBase, is logged and returns
            // null, so callers must check the result.
            if (type == null || !typeof(JobBase).IsAssignableFrom(type))
            {
                KLog.Err("No job " + name);
                return null;
            }
            JobBase job = (JobBase)Activator.CreateInstance(type);
            job.cmd = cmd;
            job.Params = objs;
            return job;
        }
    }
}
