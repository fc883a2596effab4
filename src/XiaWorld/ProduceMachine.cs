using System.Collections.Generic;
using Newtonsoft.Json;
using XiaWorld.BuildingProduce;

namespace XiaWorld
{
    /// <summary>
    /// A building's production: the menu (the item defs whose BeMade.MakeBy is one of its tags)
    /// and the queue of orders. Step puts a "MakeItem" command on the building while orders wait
    /// and their materials are in its Bag (else it ends it); the maker's work goes to Work, which
    /// makes the item at the building when the head order's WorkLoad is done.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProduceMachine
    {
        public BuildingThing Building;
        public List<BuildingProduceData> m_lisProduceMenu = new List<BuildingProduceData>();
        [JsonProperty] public List<BuildingProduceData> m_lisProduceList = new List<BuildingProduceData>();

        public void Init(BuildingThing b)
        {
            Building = b;
            m_lisProduceMenu.Clear();
            foreach (var def in ThingMgr.Instance.GetDefs(g_emThingType.Item))
            {
                var made = def.Item?.BeMade;
                if (made != null && !string.IsNullOrEmpty(made.MakeBy) && b.TagData.CheckTag(made.MakeBy) > 0)
                    m_lisProduceMenu.Add(new BuildingProduceData { thingDef = def, name = def.ThingName });
            }
        }

        public int GetTaskCount()
        {
            return m_lisProduceList.Count;
        }

        public BuildingProduceData CurTask => m_lisProduceList.Count > 0 ? m_lisProduceList[0] : null;

        public void AddTask(int index)
        {
            if (index >= 0 && index < m_lisProduceMenu.Count)
                AddProduce(m_lisProduceMenu[index].Clone());
        }

        public void AddProduce(BuildingProduceData data)
        {
            m_lisProduceList.Add(data);
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Building);
        }

        /// <summary>Takes an order off the queue; cancelling the head one gives back what was brought for it.</summary>
        public void RemoveTask(int index, bool cancel)
        {
            if (index < 0 || index >= m_lisProduceList.Count)
                return;
            m_lisProduceList.RemoveAt(index);
            if (index == 0 && cancel)
            {
                Building.Bag.DropAll();
                Building.RemoveCommand("MakeItem", true);
                Building.CMDLock.FixNpcJobLock("JobMakeItem");
            }
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Building);
        }

        public void Step(float dt)
        {
            var cmd = Building.CheckCommandSingle("MakeItem");
            if (CurTask == null || !Building.IsWorking || !Building.DriveMachine.Ready)
            {
                if (cmd != null)
                    cmd.FinishCommand(true);
                return;
            }
            if (cmd == null)
                Building.AddCommand("MakeItem", CurTask.Maker > 0 ? (object)ThingMgr.Instance.FindThingByID(CurTask.Maker) : null);
        }

        public float Progress => CurTask != null ? UnityEngine.Mathf.Clamp01(CurTask.Done / CurTask.WorkLoad) : 0f;

        /// <summary>The maker's work on the head order; the item is made once its WorkLoad is done.</summary>
        public void Work(Npc npc, float work)
        {
            var task = CurTask;
            if (task == null || !Building.DriveMachine.Ready)
                return;
            task.Done += work;
            if (task.Done < task.WorkLoad)
                return;
            Building.DriveMachine.Consume(task);
            var items = Building.map.DropItems(task.thingDef.Name, null, task.Count, Building.Key, true);
            if (items != null && npc != null)
                foreach (var it in items)
                    it.Author = npc.GetName();
            m_lisProduceList.RemoveAt(0);
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Building);
        }
    }
}
