/*
 * Fills two pooled lists for the currently selected building: its production menu and its queued
 * orders. Both lists are rebuilt on every show. A click turns the row's child index into a
 * ReplayCommandBuildingProduce (an add from the menu or a removal from the queue), records it when
 * a replay manager exists, runs it, and redraws the queue. Indices match m_lisProduceMenu and
 * m_lisProduceList only because each list is filled in that collection's order.
 */
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// The production panel of the selected building: a click on a menu row queues that item, a
/// click on a queued order takes it off (giving back what was brought for the first one). Both
/// are recorded for replays.
/// </summary>
public class Wnd_BuildingProduce : Window
{
    public UI_Wnd_BuildingProduce UIInfo;

    private BuildingThing building;

    public static Wnd_BuildingProduce Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_BuildingProduce>(); }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_BuildingProduce.CreateInstance();
        contentPane = UIInfo;
        closeButton = UIInfo.m_frame.m_n5;
        // Only the row's index is passed on, not its data, so menu rows must stay in menu order.
        UIInfo.m_SelectList.onClickItem.Add(context => Produce(UIInfo.m_SelectList.GetChildIndex((GObject)context.data), false));
        UIInfo.m_TaskList.onClickItem.Add(context => Produce(UIInfo.m_TaskList.GetChildIndex((GObject)context.data), true));
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        Center();
        // The building is read from the current selection at show time and kept. A selection that
        // is not a building leaves both lists empty.
        building = UILogicMode_Select.Instance.CurSelectThing as BuildingThing;
        UIInfo.m_frame.m_title.text = building != null ? building.GetName() : string.Empty;
        UIInfo.m_SelectList.RemoveChildrenToPool();
        if (building != null && building.ProduceMachine != null)
        {
            foreach (var data in building.ProduceMachine.m_lisProduceMenu)
            {
                Row(UIInfo.m_SelectList, data);
            }
        }
        UpdateTasks();
    }

    private void Produce(int index, bool remove)
    {
        if (building == null || building.ProduceMachine == null)
        {
            return;
        }
        // The command holds only the building ID, the index and the direction, so it does not
        // depend on any UI object.
        ReplayCommandBuildingProduce cmd = new ReplayCommandBuildingProduce(building.ID, index, remove);
        if (ReplayMgr.Instance != null)
        {
            // Without a replay manager the command is not recorded, but it still runs.
            ReplayMgr.Instance.Record(cmd);
        }
        cmd.Do();
        // Only the queue is redrawn, because the menu does not change.
        UpdateTasks();
    }

    private void UpdateTasks()
    {
        UIInfo.m_TaskList.RemoveChildrenToPool();
        if (building != null && building.ProduceMachine != null)
        {
            foreach (var data in building.ProduceMachine.m_lisProduceList)
            {
                Row(UIInfo.m_TaskList, data);
            }
        }
    }

    private static void Row(GList list, XiaWorld.BuildingProduce.BuildingProduceData data)
    {
        UI_NormlSelectItem item = (UI_NormlSelectItem)list.AddItemFromPool();
        // A count above one is appended after an "x"; for example, name "Sword" with Count 3 shows
        // as "Swordx3".
        item.title = data.Count > 1 ? data.name + "x" + data.Count : data.name;
        // A row without a def gets no icon and no tooltip.
        item.icon = data.thingDef != null ? data.thingDef.GetTexPath() : null;
        item.tooltips = data.thingDef != null ? data.thingDef.Desc : null;
    }
}
