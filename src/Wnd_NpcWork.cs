/*
 * Builds a work grid on every show: one pooled row per living, valid player NPC, and in each row
 * one check per Kinds entry, set from the NPC's job engine. Each check stores its NPC in data and
 * its kind in data2, so a click needs no lookup. OnClickCheck toggles that kind through a recorded
 * replay command and then resets every check in the row from the engine.
 */
using System.Collections.Generic;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// The work plan: a row for each of the player's living NPCs, a check for each kind of work
/// (Kinds, in column order); ticking one lets that NPC take that work.
/// </summary>
public class Wnd_NpcWork : Window
{
    public static readonly g_emBehaviourWorkKind[] Kinds =
    {
        g_emBehaviourWorkKind.OutFire, g_emBehaviourWorkKind.Treat, g_emBehaviourWorkKind.Carry, g_emBehaviourWorkKind.Clean,
        g_emBehaviourWorkKind.Build, g_emBehaviourWorkKind.Mine, g_emBehaviourWorkKind.Plant, g_emBehaviourWorkKind.Cutoff,
        g_emBehaviourWorkKind.Hunting, g_emBehaviourWorkKind.Handwork, g_emBehaviourWorkKind.Smithing
    };

    public UI_Wnd_NpcWork UIInfo;

    public static Wnd_NpcWork Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_NpcWork>(); }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_NpcWork.CreateInstance();
        contentPane = UIInfo;
        closeButton = UIInfo.m_frame.m_n5;
        UIInfo.m_frame.m_title.text = "工作计划";
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        Center();
        UIInfo.m_n15.RemoveChildrenToPool();
        // A null list from ThingMgr produces an empty grid.
        foreach (Thing t in ThingMgr.Instance.GetThingList(g_emThingType.Npc) ?? new List<Thing>())
        {
            Npc npc = t as Npc;
            if (npc == null || !npc.IsPlayerThing || npc.IsDeath || !npc.IsValid)
            {
                continue;
            }
            UI_NpcWorkCheckList row = (UI_NpcWorkCheckList)UIInfo.m_n15.AddItemFromPool();
            row.m_name.text = npc.GetName();
            row.m_n13.RemoveChildrenToPool();
            foreach (g_emBehaviourWorkKind kind in Kinds)
            {
                GButton check = row.m_n13.AddItemFromPool().asButton;
                // Check titles are the enum names.
                check.title = kind.ToString();
                check.selected = npc.JobEngine.IsBehaviourEnable(kind);
                check.data = npc;
                check.data2 = kind;
            }
            // Pooled rows are reused, and a non-null row.data marks a row that already has the
            // click handler, so the handler is attached only once per row object.
            if (row.data == null)
            {
                row.m_n13.onClickItem.Add(OnClickCheck);
            }
            row.data = npc;
        }
    }

    // The list marks only the clicked check; the row's checks are set again from the NPC.
    private void OnClickCheck(EventContext context)
    {
        GButton check = (GButton)context.data;
        Npc npc = (Npc)check.data;
        g_emBehaviourWorkKind kind = (g_emBehaviourWorkKind)check.data2;
        // The new value is the opposite of the engine's current state, not of the check's
        // displayed state, so the check and the engine cannot drift apart.
        ReplayCommandNpcJob cmd = new ReplayCommandNpcJob(npc, kind, !npc.JobEngine.IsBehaviourEnable(kind));
        if (ReplayMgr.Instance != null)
        {
            ReplayMgr.Instance.Record(cmd);
        }
        cmd.Do();
        GList list = check.parent as GList;
        // Child i is read as Kinds[i]; this holds because the row was filled from Kinds in order.
        for (int i = 0; i < list.numChildren; i++)
        {
            list.GetChildAt(i).asButton.selected = npc.JobEngine.IsBehaviourEnable(Kinds[i]);
        }
    }
}
