using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    // A command is a request placed on a thing (or on a grid key) that an NPC takes as work.
    // Factory: Command.Create(name, thing, objs) makes the kind by name (class "Command" + name if
    // there is one, else a plain Command) and sets its WorkKind; CommandMgr keeps every open command
    // by thing (Thing.AddCommand, CheckCommand, RemoveCommand... forward to it).
    // FinishCommand(fail) takes a command off its thing and out of the pool (fail: cancelled or
    // undone). The doer is either the Npc the command is on (Self) or any player NPC whose work
    // plan takes WorkKind (JobEngine.Step).
    [JsonObject(MemberSerialization.OptIn)]
    public class Command
    {
        [JsonProperty] public string Name;
        [JsonProperty] public int ThingID;
        [JsonProperty] public int Key;
        [JsonProperty] public int TargetID;
        [JsonProperty] public g_emBehaviourWorkKind WorkKind;
        [JsonProperty] public int WorkParam2;
        [JsonProperty] public string WorkParam3;
        [JsonProperty] public bool Self;
        [JsonProperty] public float WaitTime;
        [JsonProperty] public float Done;
        public int TakerID;
        public bool Finished;
        private Thing _thing;

        // name => (work kind, done by the Npc it is on, seconds of work)
        private static readonly Dictionary<string, (g_emBehaviourWorkKind kind, bool self, float time)> Kinds = new Dictionary<string, (g_emBehaviourWorkKind, bool, float)>
        {
            { "Mine", (g_emBehaviourWorkKind.Mine, false, 0f) },
            { "Harvest", (g_emBehaviourWorkKind.Plant, false, 3f) },
            { "Sow", (g_emBehaviourWorkKind.Plant, false, 3f) },
            { "Log", (g_emBehaviourWorkKind.Cutoff, false, 6f) },
            { "Cutoff", (g_emBehaviourWorkKind.Cutoff, false, 3f) },
            { "Build", (g_emBehaviourWorkKind.Build, false, 0f) },
            { "Dismantle", (g_emBehaviourWorkKind.Build, false, 5f) },
            { "MoveBuilding", (g_emBehaviourWorkKind.Build, false, 5f) },
            { "MakeItem", (g_emBehaviourWorkKind.Smithing, false, 0f) },
            { "Melting", (g_emBehaviourWorkKind.Smithing, false, 5f) },
            { "Hunting", (g_emBehaviourWorkKind.Hunting, false, 0f) },
            { "Slaughter", (g_emBehaviourWorkKind.Hunting, false, 3f) },
            { "Seach", (g_emBehaviourWorkKind.Carry, false, 3f) },
            { "Carry", (g_emBehaviourWorkKind.Carry, false, 0.5f) },
            { "BagCarryItem", (g_emBehaviourWorkKind.Carry, false, 0.5f) },
            { "BuryMe", (g_emBehaviourWorkKind.Carry, false, 2f) },
            { "OutFire", (g_emBehaviourWorkKind.OutFire, false, 2f) },
            { "WalkerAccept", (g_emBehaviourWorkKind.None, false, 3f) },
            { "WalkerHelp", (g_emBehaviourWorkKind.Treat, false, 3f) },
            { "WalkerPersuade", (g_emBehaviourWorkKind.None, false, 5f) },
            { "WalkerExpel", (g_emBehaviourWorkKind.None, false, 2f) },
            { "OpenZhen", (g_emBehaviourWorkKind.None, false, 2f) },
            // marks no one works on: an item asked for by a bag, the alarm while it lasts
            { "ZhenCarry", (g_emBehaviourWorkKind.None, false, -1f) },
            { "PutCarry", (g_emBehaviourWorkKind.None, false, -1f) },
            { "Alarmbell", (g_emBehaviourWorkKind.None, false, -1f) },
            { "EquipItem", (g_emBehaviourWorkKind.None, true, 1f) },
            { "EatItem", (g_emBehaviourWorkKind.None, true, 2f) },
            { "MoveNpc", (g_emBehaviourWorkKind.None, true, 0f) },
            { "BrokenNeck", (g_emBehaviourWorkKind.None, true, 30f) },
            { "ClosedDoor", (g_emBehaviourWorkKind.None, true, 10f) },
            { "PaintCharm", (g_emBehaviourWorkKind.Handwork, true, 5f) },
            { "RefiningFabao", (g_emBehaviourWorkKind.Handwork, true, 10f) },
            { "TeachHim", (g_emBehaviourWorkKind.None, true, 10f) },
            { "GoMapExplore", (g_emBehaviourWorkKind.None, true, -1f) },
        };

        public static Command Create(string name, Thing thing, object[] objs)
        {
            Type type = name.StartsWith("Walker") ? typeof(CommandWalkerHelp) : name.StartsWith("RobBody") ? typeof(CommandRobBody) : Type.GetType("XiaWorld.Command" + name);
            Command c = type != null && typeof(Command).IsAssignableFrom(type) ? (Command)Activator.CreateInstance(type) : new Command();
            c.Name = name;
            c.Thing = thing;
            c.Key = thing != null ? thing.Key : 0;
            if (Kinds.TryGetValue(name, out var k))
            {
                c.WorkKind = k.kind;
                c.Self = k.self;
                c.WorkTime = k.time;
            }
            else
            {
                // magic and simple-action names: done by the Npc they are on, by anyone otherwise
                c.Self = thing is Npc;
                c.WorkTime = 5f;
            }
            c.Init(objs ?? new object[0]);
            return c;
        }

        [JsonProperty] public float WorkTime;

        public Thing Thing
        {
            get
            {
                if (_thing == null && ThingID > 0)
                    _thing = ThingMgr.Instance.FindThingByID(ThingID);
                return _thing;
            }
            set
            {
                _thing = value;
                ThingID = value != null ? value.ID : 0;
            }
        }

        public Thing Target
        {
            get { return TargetID > 0 ? ThingMgr.Instance.FindThingByID(TargetID) : null; }
        }

        public virtual Vector3 Pos
        {
            get
            {
                Thing t = Target ?? (Self ? null : Thing);
                return t != null ? t.ViewPos : GridMgr.Inst.Grid2Postion(Key);
            }
        }

        // objs as callers pass them: a Thing becomes the target, the first int the grid key,
        // a string WorkParam3
        protected virtual void Init(object[] objs)
        {
            bool haskey = false;
            foreach (object o in objs)
            {
                if (o is Thing t && t != Thing && TargetID == 0)
                    TargetID = t.ID;
                else if (o is int i && !haskey)
                {
                    haskey = true;
                    Key = i;
                }
                else if (o is int j)
                    WorkParam2 = j;
                else if (o is string s)
                    WorkParam3 = s;
            }
        }

        public virtual bool IsValid()
        {
            if (Finished)
                return false;
            if (ThingID > 0)
            {
                Thing t = Thing;
                return t != null && t.IsValid;
            }
            if (Name == "OutFire")
                return World.Instance.map.Spread.GetFire(Key) > 0;
            return Key > 0;
        }

        public void FinishCommand(bool fail)
        {
            if (Finished)
                return;
            Finished = true;
            OnFinish(fail);
            if (CommandMgr.Instance != null)
                CommandMgr.Instance.Remove(this);
            if (Thing != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Thing);
        }

        protected virtual void OnFinish(bool fail)
        {
        }

        // Delays the taking of the command by wait seconds (a dropped item waits before carrying).
        public void RefushCreateTime(float wait)
        {
            WaitTime = wait;
        }

        // The doer of an open command: the Npc it is on, or any player NPC that can act (for
        // Melting an inner disciple).
        public virtual bool CanTake(Npc npc)
        {
            if (TakerID != 0 || WaitTime > 0f || WorkTime < 0f || !IsValid())
                return false;
            if (Self)
                return npc == Thing;
            if (Name == "MakeItem" && TargetID > 0 && TargetID != npc.ID || Name == "Harvest" && ((PlantThing)Thing).HarvestProgress <= 50f
                || Name == "Melting" && !npc.IsDisciple)
                return false;
            return npc != Thing && npc.IsPlayerThing;
        }

        // The key the doer walks to and whether it stands beside it.
        public virtual int WorkKey
        {
            get
            {
                Thing t = Self ? Target : Thing;
                return t != null ? t.Key : Key;
            }
        }

        public virtual bool Touch
        {
            get
            {
                Thing t = Self ? Target : Thing;
                return t != null ? !(t is ItemThing) : Name == "OutFire";
            }
        }

        public virtual JobBase MakeJob()
        {
            switch (Name)
            {
                case "Hunting":
                    return JobMgr.Instance.CreateJob("JobKill", this, Thing);
                case "MakeItem":
                    return JobMgr.Instance.CreateJob("JobMakeItem", this);
            }
            return JobMgr.Instance.CreateJob("JobDoCommand", this);
        }

        // Work at the spot: work is the amount done this step; true once finished.
        public virtual bool DoWork(Npc npc, float work)
        {
            Done += work;
            switch (Name)
            {
                case "Mine":
                    // a mine's health is what mining takes away; mined out, it is removed
                    return ((PlantThing)Thing).Mine(npc, work * 10f);
                case "Build":
                    return ((BuildingThing)Thing).Build(npc, work);
                case "ClosedDoor":
                    // shut in practice for the chosen time
                    npc.PropertyMgr.Practice.AddPractice(work);
                    return Done >= WorkParam2;
            }
            return Done >= WorkTime;
        }

        public virtual float Progress
        {
            get
            {
                if (Name == "Mine" && Thing != null)
                    return Mathf.Clamp01(1f - Thing.Health / Thing.MaxHealth);
                if (Name == "Build" && Thing is BuildingThing b)
                    return b.BuildProgress;
                return WorkTime > 0f ? Mathf.Clamp01(Done / WorkTime) : 1f;
            }
        }

        // What the finished work does.
        public virtual void OnDone(Npc npc)
        {
            Thing t = Thing;
            switch (Name)
            {
                case "Harvest":
                    ((PlantThing)t).DoHarvest(npc);
                    break;
                case "Log":
                case "Cutoff":
                    ((PlantThing)t).Cut(npc);
                    break;
                case "Melting":
                    // its ling comes out as ling stones, one for each 500
                    ThingMgr.Instance.RemoveThing(t);
                    t.map.DropItems("Item_LingStone", null, (int)(t.LingV / 500f), t.Key);
                    break;
                case "Dismantle":
                    // half of what it was made of comes back
                    ThingDef.BeMadeData made = t.def.Building != null ? t.def.Building.BeMade : t.def.Item?.BeMade;
                    if (made != null && t.StuffDef != null && made.CostStuffCount > 0)
                        t.map.DropItems(t.StuffDef.Name, null, Mathf.Max(1, made.CostStuffCount * t.Count / 2), t.Key);
                    if (made != null && made.CostItems != null)
                    {
                        foreach (ItemGroup g in made.CostItems)
                            t.map.DropItems(g.Name, g.Stuff, Mathf.Max(1, g.Count * t.Count / 2), t.Key);
                    }
                    ThingMgr.Instance.RemoveThing(t);
                    break;
                case "Hunting":
                    // the kill's body is to be slaughtered
                    t.AddCommand("Slaughter");
                    break;
                case "Slaughter":
                    // the body goes; its race's products drop
                    ThingMgr.Instance.RemoveThing(t);
                    if (((Npc)t).Race.SlaughterItems != null)
                        t.map.DropItems(((Npc)t).Race.SlaughterItems, npc, t.Key);
                    break;
                case "Seach":
                    t.Bag.DropAll();
                    break;
                case "OutFire":
                    npc.map.Spread.AddFireAtKey(Key, -3);
                    break;
                case "OpenZhen":
                    ((t as BuildingThing).Helper as BuildingHelperZhen).Open();
                    break;
            }
        }
    }
}
