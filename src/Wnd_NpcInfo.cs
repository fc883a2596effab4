/*
 * Shows one NPC in a tabbed window. OnInit adds one tab button per Tabs entry and makes a tab
 * click select the page with the same index. OnShowUpdate takes the NPC from the first argument,
 * and OnUpdate rebuilds the page text from scratch. The NPC is kept across shows when no argument
 * is passed, and the window hides itself once the NPC is missing or invalid.
 */
using System;
using System.Text;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// An NPC's panel, a page per tab (0 the person, 1 the mood and needs, 2 health); m_n116 opens or
/// closes the needs' values on the mood page. Refreshed every frame while shown.
/// </summary>
public class Wnd_NpcInfo : Window
{
    private static readonly string[] Tabs = { "属性", "情绪", "健康" };

    public UI_Wnd_NpcInfo UIInfo;

    public Npc npc { get; private set; }

    private bool detail;

    public static Wnd_NpcInfo Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_NpcInfo>(); }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_NpcInfo.CreateInstance();
        contentPane = UIInfo;
        closeButton = UIInfo.m_frame.m_n5;
        foreach (string tab in Tabs)
        {
            UIInfo.m_NpcInfoBnts.AddItemFromPool().asButton.title = tab;
        }
        // Tab index equals page index, so the order of Tabs must match the page controller.
        UIInfo.m_NpcInfoBnts.onClickItem.Add(context => UIInfo.m_page.selectedIndex = UIInfo.m_NpcInfoBnts.GetChildIndex((GObject)context.data));
        // The flag belongs to the window, so it stays set across NPCs and across shows.
        UIInfo.m_n116.onClick.Add(() => detail = !detail);
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        if (objs.Length > 0)
        {
            // An argument that is not an Npc sets npc to null, and the next update hides the
            // window.
            npc = objs[0] as Npc;
        }
        OnUpdate();
    }

    protected override void OnUpdate()
    {
        if (npc == null || !npc.IsValid)
        {
            Hide();
            return;
        }
        UIInfo.m_name.text = npc.GetName();
        StringBuilder sb = new StringBuilder();
        switch (UIInfo.m_page.selectedIndex)
        {
            case 0:
                // N0 prints whole numbers with group separators and rounds any fraction.
                sb.AppendFormat("{0} {1:N0}岁/{2:N0}\n{3}", npc.Sex == g_emNpcSex.Female ? "女" : "男", npc.Age, npc.MaxAge, npc.Rank);
                break;
            case 1:
                sb.AppendFormat("心情:{0:N0}", npc.PropertyMgr.MoodData.RealMoodValue);
                if (detail)
                {
                    // Adds one line per g_emNeedType value in enum order, labelled with the
                    // value's enum name.
                    foreach (g_emNeedType need in Enum.GetValues(typeof(g_emNeedType)))
                    {
                        sb.AppendFormat("\n{0}:{1:N0}", need, npc.Needs.GetNeedValue(need));
                    }
                }
                break;
            // Any page other than 0 or 1 shows health.
            default:
                sb.AppendFormat("{0}\n{1:N0}/{2:N0}", npc.HealthState, npc.Health, npc.MaxHealth);
                break;
        }
        UIInfo.m_text.text = sb.ToString();
    }
}
