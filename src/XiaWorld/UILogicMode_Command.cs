using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Gives one map command to every thing of its kind on a clicked cell or in a dragged
    /// rectangle. Entered with [index into Cmds]. The plant and building commands go through the
    /// thing's own button (ThingUICommandDefine), so its rules and linked commands hold; Carry
    /// sends loose items to storage; Cancel takes every command of the table off. A right click
    /// or drag takes the command off again; a right click on nothing returns to the select mode.
    /// </summary>
    public class UILogicMode_Command : UILogicModeBase
    {
        public class CmdData
        {
            public string Name;
            public string Title;
            public g_emThingType Type;
            public g_emSelectThingSort Sort;
        }

        public static readonly CmdData[] Cmds =
        {
            new CmdData { Name = "Mine", Type = g_emThingType.Plant, Title = "开采", Sort = g_emSelectThingSort.Plant },
            new CmdData { Name = "Harvest", Type = g_emThingType.Plant, Title = "收获", Sort = g_emSelectThingSort.Plant },
            new CmdData { Name = "Log", Type = g_emThingType.Plant, Title = "砍伐", Sort = g_emSelectThingSort.Plant },
            new CmdData { Name = "Cutoff", Type = g_emThingType.Plant, Title = "移除", Sort = g_emSelectThingSort.Plant },
            new CmdData { Name = "Carry", Type = g_emThingType.Item, Title = "搬运", Sort = g_emSelectThingSort.Item },
            new CmdData { Name = "Dismantle", Type = g_emThingType.Building, Title = "拆除", Sort = g_emSelectThingSort.Building },
            new CmdData { Name = null, Title = "取消命令" },
        };

        public CmdData Cur;

        public UILogicMode_Command()
        {
            Mode = g_emUILogicMode.Command;
        }

        public override void OnModeEnter(params object[] objs)
        {
            int n = objs.Length > 0 && objs[0] is int i ? i : 0;
            Cur = Cmds[Mathf.Clamp(n, 0, Cmds.Length - 1)];
            HeadMsg(Cur.Title + "：点击或框选目标（右键取消）");
        }

        /// <summary>Gives (bnt 0) or takes off (else) the command on the things of the cells; true if any changed.</summary>
        protected override bool OnRect(List<int> keys, int bnt)
        {
            Map map = World.Instance.map;
            HashSet<Thing> done = new HashSet<Thing>();
            bool rs = false;
            foreach (int k in keys)
            {
                List<Thing> lis = GridMgr.Inst.KeyVaild(k) && !map.IsInDark(k) ? map.Things.GetThingsAtGrid(k) : null;
                if (lis == null)
                {
                    continue;
                }
                foreach (Thing t in lis.ToArray())
                {
                    if (!t.IsHide && t.IsValid && done.Add(t))
                    {
                        rs |= bnt == 0 && Cur.Name != null ? Give(t) : Take(t);
                    }
                }
            }
            return rs;
        }

        bool Give(Thing t)
        {
            if (Cur.Name == "Carry")
            {
                ItemThing item = t as ItemThing;
                if (item == null || !item.Actable || item.FreeCount <= 0 || t.CheckCommandSingle("Carry") != null || AreaMgr.Instance.CheckArea(t.Key, null) is AreaStorage)
                {
                    return false;
                }
                t.AddCommand("Carry");
                return true;
            }
            ThingUIActionBntBase b = FindBnt(t, Cur);
            if (b == null || b.IsActed != null && b.IsActed(t, null))
            {
                return false;
            }
            b.Act(t, null);
            return true;
        }

        bool Take(Thing t)
        {
            bool rs = false;
            foreach (CmdData c in Cmds)
            {
                if (c.Name != null && (Cur.Name == null || c == Cur) && t.CheckCommandSingle(c.Name) != null)
                {
                    t.RemoveCommand(c.Name);
                    rs = true;
                }
            }
            return rs;
        }

        /// <summary>The command's button (named as its Title) for the thing, when it is shown for it.</summary>
        static ThingUIActionBntBase FindBnt(Thing t, CmdData c)
        {
            if (t.ThingType != c.Type)
            {
                return null;
            }
            foreach (ThingUIActionBntBase b in ThingUICommandDefine.sThingUICommands[c.Sort])
            {
                if (b.Name == c.Title)
                {
                    return b.IsVaild == null || b.IsVaild(t, null) ? b : null;
                }
            }
            return null;
        }
    }
}
