using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// A building. Placed as a blueprint (BuildingState 1), it is raised by the builders' work
    /// (Build) through states 1..5 to Working (6); QuickBuild finishes it at once.
    /// A working building may produce (ProduceMachine fed by DriveMachine), hold items (Bag),
    /// have owners (beds, practice places) and a helper by its tags (Zhen, _FIRECRACKER).
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BuildingThing : Thing
    {
        [JsonProperty] public g_emBuildingState BuildingState = (g_emBuildingState)1;
        [JsonProperty] public float BuildProgress;
        [JsonProperty] public int Priority;
        [JsonProperty] public string ExDesc;
        [JsonProperty] public ProduceMachine ProduceMachine;

        public DriveMachine DriveMachine;
        public CMDLock CMDLock = new CMDLock();
        public object Helper;

        public override g_emThingType ThingType => g_emThingType.Building;
        public bool IsWorking => BuildingState == g_emBuildingState.Working;
        float BuildWork => def.Building.BeMade != null && def.Building.BeMade.WorkLoad > 0 ? def.Building.BeMade.WorkLoad : 10f;

        /// <summary>The NPCs whose bed or practice place this is (kept by Npc.SetBed / SetPracticePlace).</summary>
        public List<Npc> Owners = new List<Npc>();

        public override void Init(ThingDef def, Map map)
        {
            base.Init(def, map);
            if (ProduceMachine == null)
                ProduceMachine = new ProduceMachine();
            ProduceMachine.Init(this);
            DriveMachine = new DriveMachine(this);
            if (TagData.CheckTag("Zhen") > 0)
                Helper = new BuildingHelperZhen(this);
            else if (TagData.CheckTag("_FIRECRACKER") > 0)
                Helper = new BuildingHelperFirecracker(this);
        }

        /// <summary>A builder's work (seconds): BuildProgress 0..1 of the def's WorkLoad, states 1..5 by it; true once Working.</summary>
        public bool Build(Npc npc, float work)
        {
            if (IsWorking)
                return true;
            BuildProgress += work / BuildWork;
            if (BuildProgress >= 1f)
            {
                FinishBuild();
                return true;
            }
            BuildingState = (g_emBuildingState)Mathf.Clamp(1 + (int)(BuildProgress * 5f), 1, 5);
            return false;
        }

        public void FinishBuild()
        {
            BuildProgress = 1f;
            BuildingState = g_emBuildingState.Working;
            RemoveCommand("Build", false);
            if (AtG && map != null)
            {
                RemoveFromMap();
                AddToMap();
            }
            if (map != null && def.Building.CanMakeRoom > 0)
                map.CheckRoom(Key);
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        /// <summary>Free places to work or sit in it: -1 when all are taken, 0 when it has none.</summary>
        public int CheckWorkSpace()
        {
            if (!IsWorking)
                return 0;
            int max = def.Building.OwnerCount > 0 ? def.Building.OwnerCount : 1;
            int used = 0;
            var npcs = ThingMgr.Instance.GetThingList(g_emThingType.Npc);
            if (npcs != null)
                foreach (var t in npcs)
                    if ((t as Npc).InBuilding == this)
                        used++;
            return used >= max ? -1 : max - used;
        }

        /// <summary>A walkable grid beside the building that one at okey can reach (0 = none).</summary>
        public int GetWalkAbleTouchGrid(int okey, bool pathfind = true)
        {
            if (pathfind)
                return map.GetWalkAbleTouchGrid(okey, Key);
            foreach (int k in GridMgr.Inst.GetNeighbor(Key))
            {
                if (map.CheckGridWalkAble(k))
                    return k;
            }
            return 0;
        }

        public void SetPriority(int p)
        {
            Priority = p;
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, this);
        }

        /// <summary>The cells it covers: Width x Height from its Key.</summary>
        public override List<int> GetCells()
        {
            var rs = new List<int>();
            GridMgr.Inst.Key2P(Key, out int x, out int y);
            for (int i = 0; i < Mathf.Max(1, def.Building.Width); i++)
                for (int j = 0; j < Mathf.Max(1, def.Building.Height); j++)
                    rs.Add(GridMgr.Inst.P2Key(x + i, y + j));
            return rs;
        }

        /// <summary>A finished wall blocks the way; doors and floors don't.</summary>
        protected override int WalkCost => IsWorking && def.Building.CanMakeRoom > 0 && def.Building.IsDoor <= 0 && def.Building.IsFloor <= 0 ? AStarNode.BlockCost : 0;

        public override bool CheckWorkingAfterPutdown()
        {
            return base.CheckWorkingAfterPutdown() && IsWorking;
        }

        public override void Step(float dt)
        {
            if (!IsWorking)
            {
                if (GameMain.Instance != null && GameMain.Instance.QuickBuild)
                    FinishBuild();
                else if (AtG && BuildingState > 0 && CheckCommandSingle("Build") == null)
                    AddCommand("Build");
                return;
            }
            DriveMachine.Step(dt);
            ProduceMachine.Step(dt);
            if (Helper is BuildingHelperZhen z)
                z.Step(dt);
            else if (Helper is BuildingHelperFirecracker f)
                f.Step(dt);
        }

        public override void OnRemove()
        {
            foreach (var n in Owners.ToArray())
            {
                if (def.Building.IsBed > 0)
                    n.SetBed(null);
                else
                    n.SetPracticePlace(null);
            }
            bool room = AtG && map != null && def.Building.CanMakeRoom > 0;
            int key = Key;
            base.OnRemove();
            if (room)
            {
                // A wall taken down opens the rooms beside it; those still closed are found again.
                foreach (int k in GridMgr.Inst.GetNeighbor(key))
                    AreaMgr.Instance.CheckArea(k, "Room")?.RemoveAllGrid();
                map.CheckRoom(key, false);
            }
        }
    }
}
