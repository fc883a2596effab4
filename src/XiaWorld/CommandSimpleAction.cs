using System;
using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// A short action (Thing.AddSimpleActionCommand: time, anim, title, key, param, obj, flag):
    /// on an Npc the Npc does it itself, on a building anyone comes and does it there. Flag
    /// tells the buttons which action it is; ActKey says what it does when done.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommandSimpleAction : Command
    {
        [JsonProperty] public string Anim;
        [JsonProperty] public string Title;
        [JsonProperty] public string ActKey;
        [JsonProperty] public string Flag;

        protected override void Init(object[] objs)
        {
            WorkTime = objs.Length > 0 && objs[0] != null ? Convert.ToSingle(objs[0]) : 5f;
            Anim = objs.Length > 1 ? objs[1] as string : null;
            Title = objs.Length > 2 ? objs[2] as string : null;
            ActKey = objs.Length > 3 ? objs[3] as string : null;
            WorkParam2 = objs.Length > 4 && objs[4] is int p ? p : 0;
            Flag = objs.Length > 6 ? objs[6] as string : ActKey;
            Self = Thing is Npc;
        }

        public override bool DoWork(Npc npc, float work)
        {
            if (Done == 0f && !string.IsNullOrEmpty(Anim))
                npc.PlayAnimation(Anim, true);
            return base.DoWork(npc, work);
        }

        public override void OnDone(Npc npc)
        {
            BuildingThing b = Thing as BuildingThing;
            switch (ActKey)
            {
                case "Alarmbell":
                    // the alarm lasts while its command does; the outer disciples gather around the bell
                    b.AddCommandIfNotExist("Alarmbell");
                    foreach (Npc n in b.map.Things.GetPlayerActiveNpcs())
                    {
                        if (!n.IsDisciple && n != npc && n.CanDoAction)
                        {
                            n.RemoveCommand("MoveNpc", false);
                            n.AddCommand("MoveNpc", b.map.GetWalkableAround(b.Key, 4));
                        }
                    }
                    break;
                case "Firecracker":
                    if (b.Helper is BuildingHelperFirecracker f)
                        f.Fire();
                    break;
                case "DrewWater":
                    npc.Needs.AddNeedValue(g_emNeedType.Water, 100f);
                    break;
                case "NeedTeach":
                    // at TeachFlag 4 all is taught: asked then, the teacher goes
                    if (Math.Abs(npc.CheckSpecialFlag(g_emNpcSpecailFlag.TeachFlag)) >= 4)
                        npc.PropertyMgr.RemoveModifier("SysTeacherModifier", true);
                    break;
            }
        }
    }
}
