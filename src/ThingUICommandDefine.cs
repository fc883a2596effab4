/*
 * Declares, as static tables keyed by g_emSelectThingSort, the context buttons offered for a
 * selected thing. One table holds fight-time NPC actions. The other holds general actions for
 * buildings, items, plants, areas and NPCs. Each entry is a ThingUIActionBntBase whose delegates
 * receive the selected Thing t and AreaBase a. IsVaild, IsEnable and IsActed are predicates, Act
 * performs the action, and GetTargetPos returns a world point tied to a pending command. Most Acts
 * toggle: they queue a named command or open a UI mode or picker, or remove or finish the command
 * already queued, and the matching IsActed looks up that same command name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XiaWorld;

public class ThingUICommandDefine
{
    /// <summary>
    /// Fight-time buttons; only the Npc sort has entries here. Both entries reject an NPC whose
    /// HealthState is anything but Normal before checking that it is player-owned, alive and valid.
    /// </summary>
    public static Dictionary<g_emSelectThingSort, List<ThingUIActionBntBase>> sThingUIFightCommands = new Dictionary<g_emSelectThingSort, List<ThingUIActionBntBase>>() {
        {g_emSelectThingSort.Npc, new List<ThingUIActionBntBase>(){

            //攻击
            new ThingUIActionBntBase(){
                Name = "攻击",
                Desc ="选择一个单位,对其发起攻击。",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    if(n.HealthState != g_emNpcHealthState.Normal)
                    {
                        return false;
                    }
                    return n.IsPlayerThing && !n.IsDeath && n.IsValid;
                },
                 Act = (t,a) =>{

                    Npc n = t as Npc;
                    // Nothing is queued here: Act switches the UI into IndividualCommand mode with
                    // the Attack type, handing over the NPC and a menu data object that carries
                    // only a flag icon path, and the target is picked later inside that mode.
                    UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                    UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, n, g_emIndividualCommandType.Attack);
                },
            },

            //逃跑
            new ThingUIActionBntBase(){
                Name = "逃跑",
                Desc ="脱离战斗并尝试逃跑",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    if(n.HealthState != g_emNpcHealthState.Normal)
                    {
                        return false;
                    }
                    return n.IsPlayerThing && !n.IsDeath && n.IsValid;
                },
                 IsEnable = (t,a) =>{

                    // IsVaild ignores the fight state; this predicate adds two more requirements:
                    // FightBody.IsFighting must be true and FightBody.CantStop must be false.
                    Npc n = t as Npc;
                    return  n.IsPlayerThing && !n.IsDeath && n.IsValid && n.FightBody.IsFighting && !n.FightBody.CantStop;
                },
                 Act = (t,a) =>{

                    Npc n = t as Npc;
                    // The steps run in this order: the current fight is interrupted, RunAway is
                    // set to 180, and a JobRunAway job from JobMgr is begun immediately on the
                    // NPC's JobEngine rather than added as a later job.
                    n.FightBody.InterruptFight();
                    n.FightBody.RunAway = 180f;
                    n.JobEngine.BeginJobImmediately(JobMgr.Instance.CreateJob("JobRunAway", null, true));
                },
            },
        } },
    };

    /// <summary>
    /// General buttons per selection sort: Building, Item, Plant, Area, OnlyArea and Npc each map
    /// to one list. Building, Item, Plant and Npc entries cast t to the concrete type, while Area
    /// and OnlyArea entries work on a instead.
    /// </summary>
    public static Dictionary<g_emSelectThingSort, List<ThingUIActionBntBase>> sThingUICommands = new Dictionary<g_emSelectThingSort, List<ThingUIActionBntBase>>() {

        { g_emSelectThingSort.Building, new List<ThingUIActionBntBase>(){

            //取消建造
            new ThingUIActionBntBase(){
                Name = "取消建造",
                Hide = true,
                Icon = "res/Sprs/ui/icon_quxiaojianzao01",
                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    // States are compared as integers: only states numbered 1 or higher and below
                    // Working pass, so state 0 and Working or anything later are excluded.
                    // Pressing removes the unfinished building from ThingMgr outright, with no
                    // command queued.
                    return (int)b.BuildingState >= 1 && (int)b.BuildingState < (int)g_emBuildingState.Working;
                },
                Act = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    ThingMgr.Instance.RemoveThing(b);
                },
            },

            //指定拥有者
            new ThingUIActionBntBase(){
                Name = "指定归属",
                Icon = "res/Sprs/ui/icon_guishu01",
                Desc ="制定归属，如果对象是床也会改变房间所有者。",
                IsVaild = (t,a) => {
                    BuildingThing b = (BuildingThing)t;
                    // Requires a building that has reached Working or a later state and whose
                    // TagData has a positive Practice count; beds and practice places both come
                    // through this one entry.
                    return (int)b.BuildingState >= (int)g_emBuildingState.Working && t.TagData.CheckTag("Practice") > 0;
                },
                Act = (t,a) =>{

                    BuildingThing bed = (BuildingThing)t;
                    // Collects the IDs of the current owners and hands them to the picker. The
                    // list stays empty when Owners is null.
                    List<int> selected = new List<int>();
                    if(bed.Owners != null)
                    {
                        foreach(Npc n in bed.Owners)
                        {
                            selected.Add(n.ID);
                        }
                    }

                    // Working is tested again at press time; a building below Working makes the
                    // press open nothing.
                    if((int)bed.BuildingState >= (int)g_emBuildingState.Working)
                        Wnd_SelectNpc.Instance.Select((List<int> npcs)=>{
                            // The callback first detaches every existing owner and then attaches
                            // the chosen NPCs, so the new choice replaces the owner set instead of
                            // adding to it. Owners is copied into an array and the loop runs over
                            // the copy, so it is unaffected if SetBed or SetPracticePlace change
                            // Owners.
                            if(bed.Owners != null && bed.Owners.Count > 0)
                            {
                                Npc[] olds = new Npc[bed.Owners.Count];
                                bed.Owners.CopyTo(olds);
                                foreach(Npc o in olds)
                                {
                                    // An IsBed value above zero selects the bed relation and any
                                    // other value selects the practice-place relation. The same
                                    // test is used when clearing old owners and when assigning new
                                    // ones.
                                    if(bed.def.Building.IsBed > 0 )
                                        o.SetBed(null);
                                    else
                                        o.SetPracticePlace(null);
                                }
                            }
                            // A null result skips assignment. The clearing step above has already
                            // run, so the building is left with no owners.
                            if(npcs != null)
                            {
                                foreach(var child in npcs)
                                {
                                        Npc n = ThingMgr.Instance.FindThingByID(child) as Npc;
                                    // An ID that no longer resolves to an Npc is skipped silently.
                                    if(n != null)
                                    {
                                        if(bed.def.Building.IsBed > 0 )
                                            n.SetBed(bed);
                                        else
                                            n.SetPracticePlace(bed);
                                    }
                                }
                            }
                        },
                         bed.def.Building.IsBed <= 0 ? g_emNpcRank.Disciple : g_emNpcRank.Normal,
                        0, bed.def.Building.OwnerCount, selected, null, null, null, null, true);
                },
            },

            //制造物品
            new ThingUIActionBntBase(){
                Name = "生产",
                Icon = "res/Sprs/ui/icon_shengchan01",
                Desc ="打开生产面板",
                IsVaild = (t,a) => {
                    BuildingThing bt = (BuildingThing)t;
                    // Needs a ProduceMachine with at least one entry in m_lisProduceMenu. The null
                    // test comes first, so Count is read only when the machine exists.
                    return bt.ProduceMachine != null &&  (int)bt.BuildingState >= (int)g_emBuildingState.Working && bt.ProduceMachine.m_lisProduceMenu.Count > 0;
                },
                Act = (t,a) =>{
                    // A building that has dropped below Working makes the press do nothing.
                    // Otherwise the produce window is shown or refreshed without any building
                    // argument.
                    if((int)((BuildingThing)t).BuildingState < (int)g_emBuildingState.Working)
                    {
                        return;
                    }
                    Wnd_BuildingProduce.Instance.ShowOrUpdate();
                },
            },


            //移动
            new ThingUIActionBntBase(){
                Name = "移动",
                Icon = "res/Sprs/ui/icon_yidong02",
                Desc = "将这个建筑移动到另一个地方，这个命令会在建筑空闲后被执行。",
                 WorkKind =g_emBehaviourWorkKind.Build,
                IsVaild = (t,a) => {
                    BuildingThing bt = t as BuildingThing;
                    // Only packable defs (BePackage above zero) that are not floors can be moved,
                    // in state 0 or in Working and later. States from 1 up to Working, which
                    // cancel-build accepts, are excluded.
                    return bt.def.Building.BePackage > 0 &&((int)bt.BuildingState == 0  || (int)bt.BuildingState >= (int)g_emBuildingState.Working) && !(bt.def.Building.IsFloor > 0);
                },
                IsActed = (t,a) =>{
                    // The button shows as active while a MoveBuilding command is queued on this
                    // thing.
                    return !(t.CheckCommandSingle("MoveBuilding") == null);
                },
                Act = (t,a) =>{
                    // Toggle. With no MoveBuilding queued, Build mode is entered with the def
                    // name, the stuff def and the building itself, and the new spot is chosen
                    // there. Pressing again removes the queued command.
                    if(t.CheckCommandSingle("MoveBuilding") == null)
                    {
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Build, null,
                            new object[] {t.def.Name, t.StuffDef,t});
                    }
                    else
                    {
                        t.RemoveCommand("MoveBuilding");
                    }
                },
                GetTargetPos = (t,a) =>{
                    // Returns the view position of the thing whose ID is MoveToID. Every
                    // GetTargetPos in these tables returns Vector3.zero when there is no matching
                    // command.
                    CommandMoveBuilding cmb = t.CheckCommandSingle("MoveBuilding") as CommandMoveBuilding;
                    if(cmb == null)return Vector3.zero;
                    return ThingMgr.Instance.FindThingByID( cmb.MoveToID).ViewPos;
                },
            },


            //拆卸
            new ThingUIActionBntCMD("Dismantle"){
                Name = "拆除",
                Icon = "res/Sprs/ui/icon_chaichu",
                Desc = "拆除这个建筑。",
                 WorkKind =g_emBehaviourWorkKind.Build,
                IsVaild = (t,a) => {
                    BuildingThing bt = t as BuildingThing;
                    // The state window is the same as for moving, but a building need not be
                    // packable; floors are still excluded.
                    return ((int)bt.BuildingState == 0  || (int)bt.BuildingState >= (int)g_emBuildingState.Working) && !(bt.def.Building.IsFloor > 0);
                },
                 Act = (t,a) =>{
                    // This initializer's Act replaces the DoAct that the ThingUIActionBntCMD
                    // constructor assigned, because object initializers run after the constructor.
                    // IsActed stays the constructor's CheckActed, applied to Dismantle.
                    BuildingThing b = t as BuildingThing;
                    ThingDef def = b.def;
                    // The building is removed at once, with nothing queued, when QuickBuild is on
                    // or when its def cost nothing to build, which here means a CostStuffCount of
                    // zero or less and null CostItems.
                    if(GameMain.Instance.QuickBuild || (def.Building.BeMade.CostStuffCount <= 0 && def.Building.BeMade.CostItems == null))
                    {
                        ThingMgr.Instance.RemoveThing(b);
                        return;
                    }

                    // Otherwise this is a toggle on queued Dismantle commands: with none queued,
                    // one is added; with any queued, Dismantle is removed.
                    List<Command> cmds = t.CheckCommand("Dismantle", false);
                    if(cmds == null || cmds.Count == 0)
                    {
                        //停建
                        if(b.ProduceMachine != null && b.ProduceMachine.m_lisProduceList.Count == 0){
                            b.RemoveCommand("MakeItem", true);
                            b.CMDLock.FixNpcJobLock("JobMakeItem");
                        }
                        t.AddCommand("Dismantle");
                    }
                    else
                    {
                        t.RemoveCommand("Dismantle", false);
                    }
                },
            },

            //剑阵启动
            new ThingUIActionBntBase(){
                Name = "激活",
                Desc ="激活剑阵,需要一个角色前来操作，剑阵会在战斗结束后自动关闭。",
                Icon = "res/Sprs/ui/icon_shouliu01",
                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    // Requires a Working building with a positive Zhen tag count. The next entry
                    // uses the same test.
                    return b.BuildingState == g_emBuildingState.Working && b.TagData.CheckTag("Zhen") > 0 ;
                },
                IsActed = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    // Helper is cast with as to BuildingHelperZhen. Both IsActed and Act treat
                    // Busy and any later state as running.
                    BuildingHelperZhen bh = b.Helper as BuildingHelperZhen;
                    return  (int)bh.State >= (int) BuildingHelperZhen.g_emZhenState.Busy;
                },
                Act = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    BuildingHelperZhen bh = b.Helper as BuildingHelperZhen;
                    // Toggle through the helper, not through a building command: a running state
                    // calls CloseCMD, any earlier state calls OpenCMD.
                    if((int)bh.State >= (int) BuildingHelperZhen.g_emZhenState.Busy)
                        bh.CloseCMD();
                    else
                        bh.OpenCMD();
                },

            },

            //剑阵法宝装载
            new ThingUIActionBntBase(){
                Name = "法宝归阵",
                Desc ="选择一个法宝，将其归入阵法之中。",
                Hide = false,
                Icon = "res/Sprs/ui/icon_lianbao01",
                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    return b.BuildingState == g_emBuildingState.Working && b.TagData.CheckTag("Zhen") > 0 ;
                },
                IsActed = (t,a) =>{
                    return !(t.CheckCommandSingle("BagCarryItem") == null);
                },
                Act = (t,a) =>{
                    // With no BagCarryItem queued, the UI enters IndividualCommand mode with
                    // ItemShelfFabo so the item can be picked; otherwise the queued carry is
                    // removed. GetTargetPos reports the Pos stored on that command.
                    if(t.CheckCommandSingle("BagCarryItem") == null)
                    {
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, null,
                        t, g_emIndividualCommandType.ItemShelfFabo);
                    }
                    else
                    {
                        t.RemoveCommand("BagCarryItem");
                    }
                },
                 GetTargetPos = (t,a) =>{
                    CommandBagCarryItem cmb = t.CheckCommandSingle("BagCarryItem") as CommandBagCarryItem;
                    if(cmb == null)return Vector3.zero;
                    return cmb.Pos;
                },

            },

            //写点什么
            new ThingUIActionBntBase(){
                Name = "撰写内容",
                Desc ="在这个建筑上撰写内容，只有一次机会。",
                Hide = false,
                Icon = "res/Sprs/ui/icon_chuanshou01",
                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    // Valid only while ExDesc is null or empty. Once text is saved, the entry no
                    // longer applies, and that is what limits writing to a single time.
                    return b.BuildingState == g_emBuildingState.Working && b.TagData.CheckTag("WriteTxt") > 0 && string.IsNullOrEmpty(b.ExDesc);
                },
                Act = (t,a) =>{
                    // building comes from an as cast, so it is null when t is not a BuildingThing,
                    // and the callback then changes nothing.
                    BuildingThing building = t as BuildingThing;
                    // Opens an input message box. The callback stores the reply in ExDesc and
                    // sends it to the view as SetTitle. SetInputLength(7) is applied to the
                    // returned window.
                    Wnd_Message.Show(string.Empty,Wnd_Message.g_emWndMessageMode.Input,(rs)=>{
                        if(building != null)
                        {
                            building.ExDesc = rs;
                            building.View.SendViewMessage("SetTitle",building.ExDesc);
                        }
                    },true,"撰写内容",1).SetInputLength(7);
                },

            },

            //敲钟
             new ThingUIActionBntBase(){
                Name = "敲钟",
                Desc ="敲响警钟,外门弟子会聚集到周围。",
                Hide = false,
                Icon = "res/Sprs/ui/icon_hand",
                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    return b.BuildingState == g_emBuildingState.Working && b.TagData.CheckTag ("Zhong") > 0;
                },
                Act = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    // Three-way toggle. A queued Alarmbell command is finished first. Failing
                    // that, a SimpleAction whose Flag is Alarmbell is finished. Only when neither
                    // exists is a new simple action added.
                    Command c = b.CheckCommandSingle("Alarmbell");
                    if( c != null)
                    {
                        c.FinishCommand(true);
                    }
                    else
                    {
                        CommandSimpleAction ca = b.CheckCommandSingle("SimpleAction")  as CommandSimpleAction;
                        if(ca!= null && ca.Flag == "Alarmbell")
                        {
                            ca.FinishCommand(true);
                        }
                        else
                        {
                            // The new action gets flag "Alarmbell", the flag the check above
                            // looks for, so a second press cancels it.
                            b.AddSimpleActionCommand(3,"kszdpugong2","敲钟","Alarmbell", 0, null, flag:"Alarmbell");
                        }
                    }
                },
                IsActed = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    // Reports active when either form of the bell order exists, which are the same
                    // two cases that Act finishes.
                    Command c = b.CheckCommandSingle("Alarmbell");
                    if( c != null)
                    {
                        return true;
                    }
                    else
                    {
                        // The same lookup as Act: a "SimpleAction" with flag "Alarmbell".
                        CommandSimpleAction ca = b.CheckCommandSingle("SimpleAction")  as CommandSimpleAction;
                        if(ca!= null && ca.Flag == "Alarmbell")
                        {
                            return true;
                        }
                    }

                    return false;
                },

            },

            //打水
              new ThingUIActionBntBase(){
                Name = "打水",
                Desc ="从井里打水。",
                Hide = false,
                Icon = "res/Sprs/ui/icon_hand",
                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    // This entry matches the building by def name Well; it does not use a tag.
                    return b.BuildingState == g_emBuildingState.Working && b.def.Name == "Well" ;
                },
                Act = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    // Toggle keyed on a SimpleAction whose Flag is DrewWater. If one exists it is
                    // finished; otherwise a new simple action is queued with that flag.
                    CommandSimpleAction c = b.CheckCommandSingle("SimpleAction")  as CommandSimpleAction;
                    if(c != null && c.Flag == "DrewWater")
                    c.FinishCommand(true);
                    else
                    b.AddSimpleActionCommand(5,"assemble","打水","DrewWater");
                },
                IsActed = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    CommandSimpleAction c = b.CheckCommandSingle("SimpleAction")  as CommandSimpleAction;
                    // Active exactly when the same flagged SimpleAction lookup used by Act finds a
                    // match.
                    if(c != null && c.Flag == "DrewWater")
                    return true;
                    return false;
                },

            },

            //烟花
            new ThingUIActionBntBase(){
                Name = "点燃",
                Desc ="点燃烟花",
                Hide = false,
                Icon = "res/Sprs/ui/icon_hand",
                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    BuildingHelperFirecracker bhf = b.Helper as BuildingHelperFirecracker;
                    // Needs a BuildingHelperFirecracker helper that is not Runing, plus a positive
                    // _FIRECRACKER tag count. The bhf null test is evaluated before Runing is
                    // read.
                    return b.BuildingState == g_emBuildingState.Working && b.TagData.CheckTag("_FIRECRACKER") > 0 && bhf != null && !bhf.Runing;
                },
                Act = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    CommandSimpleAction c = b.CheckCommandSingle("SimpleAction")  as CommandSimpleAction;
                    // Same toggle pattern as the well entry, keyed on the SimpleAction flag
                    // Firecracker.
                    if(c != null && c.Flag == "Firecracker")
                    c.FinishCommand(true);
                    else
                    b.AddSimpleActionCommand(5,"assemble","点燃","Firecracker");
                },
                IsActed = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    CommandSimpleAction c = b.CheckCommandSingle("SimpleAction")  as CommandSimpleAction;
                    if(c != null && c.Flag == "Firecracker")
                    return true;
                    return false;
                },

            },

            //放置物品
            new ThingUIActionBntBase(){
                Name = "放置物品",
                Desc ="选择一个物品，将其放在置物台上。",
                Hide = false,
                Icon = "res/Sprs/ui/icon_fangzhiwupin01",

                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    // Requires a Working building with a positive ItemShelf tag count.
                    return b.BuildingState == g_emBuildingState.Working && b.TagData.CheckTag("ItemShelf") > 0 ;
                },
                IsActed = (t,a) =>{
                    return !(t.CheckCommandSingle("BagCarryItem") == null);
                },
                Act = (t,a) =>{
                    // Same toggle as the fabo loading entry, except that it uses the ItemShelf
                    // command type. GetTargetPos again reads Pos from the queued BagCarryItem.
                    if(t.CheckCommandSingle("BagCarryItem") == null)
                    {
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, null, t, g_emIndividualCommandType.ItemShelf);
                    }
                    else
                    {
                        t.RemoveCommand("BagCarryItem");
                    }
                },
                 GetTargetPos = (t,a) =>{
                    CommandBagCarryItem cmb = t.CheckCommandSingle("BagCarryItem") as CommandBagCarryItem;
                    if(cmb == null)return Vector3.zero;
                    return cmb.Pos;
                },

            },
            //丢下物品
            new ThingUIActionBntBase(){
                Name = "丢下物品",
                Desc ="将置物台上的物品丢下。",
                Hide = false,
                Icon = "res/Sprs/ui/icon_diuxiawupin01",
                IsVaild = (t,a) => {
                    BuildingThing b = t as BuildingThing;
                    // Requires a Working shelf that holds at least one item in its Bag.
                    return b.BuildingState == g_emBuildingState.Working
                            && b.TagData.CheckTag("ItemShelf") > 0
                            && b.Bag.m_lisItems.Count > 0;
                },
                Act = (t,a) =>{
                    BuildingThing b = t as BuildingThing;
                    // Only the first item in the bag is restored explicitly: its view object is
                    // reactivated if present, it is picked up and unhidden. Only after that does
                    // DropAll empty the bag and the view receive RemoveItem.
                    ItemThing item = b.Bag.m_lisItems[0];
                    if(item.View != null)
                        item.View.gameObject.SetActive( true );
                    item.PickUp();
                    item.SetHide(false);
                    b.Bag.DropAll();
                    b.View.SendViewMessage("RemoveItem", null);
                },

            },

        }},

        { g_emSelectThingSort.Item, new List<ThingUIActionBntBase>(){

            //装备给与

            new ThingUIActionBntBase(){
                Name ="装备给与",
                Icon = "res/Sprs/ui/icon_zhuangbeidaoju01",
                Hide = false,
                 Desc = "将这个装备给与一个角色，角色会自动前来装备。",

                   IsVaild = (t,a) => {
                     ItemThing item = t as ItemThing;
                    // Valid for a usable item with a positive FreeCount that has an Equip def,
                    // EquptData, or the Esoterica label.
                    return item.IsValid && item.FreeCount > 0 && ( item.def.Item.Equip != null || item.EquptData != null || item.def.Item.Lable == g_emItemLable.Esoterica );
                },
                 Act = (t,a) =>{
                    ItemThing item = t as ItemThing;
                    // FightFabao and Esoterica items pass Disciple as the picker rank, and all
                    // other items pass Normal. The trailing 1, 1 match the eat-give picker.
                    bool discipleOnly = t.def.Item.Lable == g_emItemLable.FightFabao || t.def.Item.Lable == g_emItemLable.Esoterica;
                    Wnd_SelectNpc.Instance.Select((List<int> npcids)=>{
                        // Only the first returned ID is used. Two checks can stop the order with a
                        // tip: an Esoterica the NPC has already learned, and no matching equip
                        // cell (EquipCellType.None). Otherwise an EquipItem command carrying the
                        // item is added.
                        if(npcids != null && npcids.Count > 0)
                        {
                            Npc npc = ThingMgr.Instance.FindThingByID(npcids[0]) as Npc;
                            if(item.IsEsoterica && npc.PropertyMgr.Practice.LearnedEsoterical(item.EsotericaID)){
                                Wnd_Message.Show(string.Format("{0}已经学过这本秘籍了",npc.GetName()),Wnd_Message.g_emWndMessageMode.Tip);
                                return;
                            }
                            if(npc.CheckEquipCell(item) == EquipCellType.None)
                            {
                                Wnd_Message.Show(string.Format("{0}没有对应的装备槽位了",npc.GetName()),Wnd_Message.g_emWndMessageMode.Tip);
                                return;
                            }
                            ThingMgr.Instance.FindThingByID(npcids[0]).AddCommand("EquipItem", item) ;
                        }
                    },discipleOnly ? g_emNpcRank.Disciple : g_emNpcRank.Normal,1,1);
                },
            },

            //食用给与

            new ThingUIActionBntBase(){
                Name ="食用给与",
                Icon = "res/Sprs/ui/icon_shiyong01",
                Hide = false,
                 Desc = "将这个物品给与一个角色，角色会自动前来食用。",

                   IsVaild = (t,a) => {
                     ItemThing item = t as ItemThing;
                    // Valid for a usable item with a positive FreeCount that EatAble accepts.
                    return item.IsValid && item.FreeCount > 0 && item.EatAble();
                },
                 Act = (t,a) =>{
                    ItemThing item = t as ItemThing;

                    Wnd_SelectNpc.Instance.Select((List<int> npcids)=>{
                        if(npcids != null && npcids.Count > 0)
                        {
                            // The first chosen NPC gets an EatItem command that carries the item.
                            ThingMgr.Instance.FindThingByID(npcids[0]).AddCommand("EatItem", item) ;
                        }
                    },g_emNpcRank.Normal,1,1);
                },
            },

            //归阵

            new ThingUIActionBntBase(){
                Name ="归阵",
                Icon = "res/Sprs/ui/icon_lianbao01",
                Hide = false,
                 Desc = "搬运这个法宝并将其放置到阵法之中。",
                   IsVaild = (t,a) => {
                     ItemThing item = t as ItemThing;
                    // Valid only if the warehouse counts at least one building tagged Zhen, and
                    // only for a usable FightFabao with a positive FreeCount.
                    return World.Instance.Warehouse.GetBuildingCountByTag("Zhen") > 0 && item.IsValid && item.FreeCount > 0 && item.def.Item.Lable == g_emItemLable.FightFabao;
                },
                IsActed = (t,a) =>{
                    ItemThing item = t as ItemThing;

                    // The ZhenCarry command sits on the item itself, so the active state follows
                    // the item and not the target building.
                    return !(item.CheckCommandSingle("ZhenCarry") == null);
                },
                 Act = (t,a) =>{
                    ItemThing item = t as ItemThing;

                    Command c = item.CheckCommandSingle("ZhenCarry");
                    if(c == null)
                    {
                        // With no ZhenCarry yet, a Zhen-tagged building is looked up through the
                        // map's things, and the item is requested into its bag with AddBegItem
                        // under ZhenCarry. If no building is found, the press does nothing. An
                        // existing ZhenCarry is finished instead.
                        BuildingThing b = World.Instance.map.Things.FindBuilding(null,9999,"Zhen", item.Key, false);
                        if(b != null)
                        {
                            b.Bag.AddBegItem( item ,1,"ZhenCarry");
                        }
                    }
                    else
                    {
                        c.FinishCommand(true);
                    }
                },
            },

            //熔炼

            new ThingUICommandDefine.ThingUIActionBntCMD("Melting"){
                Name ="熔炼",
                Desc = "内门弟子将会尝试将这个物品熔炼为灵石。\n每500灵气可以熔炼为一个灵石。 如果是法宝，则法宝的品阶越高，熔炼出的灵石越多。",
                Icon = "res/Sprs/ui/icon_ronglian01",
                  IsVaild = (t,a) => {
                    ItemThing item = t as ItemThing;
                    // Offered only for Actable items once SchoolMgr reports Created, so disabling
                    // an item also hides melting. Act and IsActed come from ThingUIActionBntCMD
                    // and toggle a Melting command.
                    if(!item.Actable || !SchoolMgr.Instance.Created)return false;
                    return true;
                },
            },


            //安装

            new ThingUIActionBntBase(){
                Name ="安装",
                Icon = "res/Sprs/ui/icon_zhuangbeidaoju01",
                Hide = false,
                Desc = "将这个建筑安装到地上。",
                IsVaild = (t,a) => {
                     ItemThing item = t as ItemThing;
                    // PackBuilding holds the ID of the packed building, and the entry needs it
                    // above zero together with a usable item that has a positive FreeCount.
                    return item.IsValid && item.FreeCount > 0 && item.PackBuilding > 0;
                },
                IsActed = (t,a) =>{
                    return !(t.CheckCommandSingle("MoveBuilding") == null);
                },
                Act = (t,a) =>{

                    ItemThing item = t as ItemThing;
                    if(t.CheckCommandSingle("MoveBuilding") == null)
                    {
                        // The packed building is resolved by ID. If it cannot be found, a tip is
                        // shown and the item itself is removed, so the package is not offered
                        // again.
                        Thing b =ThingMgr.Instance.FindThingByID(item.PackBuilding);
                        if(b == null)
                        {
                            //数据坏了
                            Wnd_Message.Show("这个道具似乎已经损坏了",Wnd_Message.g_emWndMessageMode.Tip, null, true);
                            ThingMgr.Instance.RemoveThing(item, false);
                            return;
                        }
                        // Unlike the building move entry, the Build mode arguments carry a fourth
                        // element, the package item, after the name, stuff def and building.
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Build, null,
                            new object[] { b.def.Name, b.StuffDef, b,item});
                    }
                    else
                    {
                        t.RemoveCommand("MoveBuilding");
                    }
                },
                GetTargetPos = (t,a) =>{
                    // Same target lookup as moving a standing building: the view position of the
                    // thing with ID MoveToID.
                    CommandMoveBuilding cmb = t.CheckCommandSingle("MoveBuilding") as CommandMoveBuilding;
                    if(cmb == null)return Vector3.zero;
                    return ThingMgr.Instance.FindThingByID( cmb.MoveToID).ViewPos;
                },
            },

            //禁用物品
             new ThingUIActionBntBase(){
                Name = "禁用",
                Icon = "res/Sprs/ui/icon_jinyongwupin01",
                Hide = false,
                 Desc = "禁用这个物品,小人不会对其发起主动交互。",
                IsVaild = (t,a) => {
                     ItemThing item = t as ItemThing;
                    // Offered for any item whose IsValid is true, whether or not it is currently
                    // disabled.
                    return item.IsValid;
                },
                IsActed = (t,a) =>{
                    ItemThing item = t as ItemThing;
                    // Active means disabled, that is, Actable is false.
                    return !item.Actable;
                },
                Act = (t,a) =>{
                    ItemThing item = t as ItemThing;
                    if(item== null)return;
                    // Actable is flipped and then FixItem is called, so the same press both
                    // disables and re-enables.
                    item.SetActable(!item.Actable);
                    item.FixItem();
                },
            },

        }},

        { g_emSelectThingSort.Plant, new List<ThingUIActionBntBase>(){

            //开挖
            new ThingUIActionBntCMD("Mine"){
                Name = "开采",
                Desc = "开采这个矿石",
                Icon = "res/Sprs/ui/icon_kaicai02",
                WorkKind =g_emBehaviourWorkKind.Mine,
                IsVaild = (t,a) => {
                     PlantThing plant = t as PlantThing;
                    // Requires plant kind Mine with GrowProgress above zero and the Dig harvest
                    // tag. Pressing toggles a Mine command and clears no linked commands.
                    if(plant.def.Plant.Kind != g_emPlantKind.Mine)return false;
                    return plant.GrowProgress > 0 && plant.def.Harvest.CheckHarvestTag(g_emHarvestTag.Dig);
                },
            },
            //收获
            new ThingUIActionBntCMD("Harvest", null, new List<string>(){"Cutoff"}){
                // Queuing Harvest removes a pending Cutoff, and queuing Log or Cutoff removes a
                // pending Harvest. Harvest does not remove a pending Log.
                Name = "收获",
                Desc = "收获这个植物",
                Icon = "res/Sprs/ui/icon_shouhuo02",
                WorkKind =g_emBehaviourWorkKind.Plant,
                IsVaild = (t,a) => {
                     PlantThing plant = t as PlantThing;
                     if (!plant.IsAlive)return false;
                    // Requires a living plant with HarvestProgress strictly above 50 (51 passes,
                    // 50 fails) and at least one of the Harvest, SquatCollection or
                    // StandCollection tags.
                    return plant.HarvestProgress > 50 && ( plant.def.Harvest.CheckHarvestTag(g_emHarvestTag.Harvest) || plant.def.Harvest.CheckHarvestTag(g_emHarvestTag.SquatCollection) || plant.def.Harvest.CheckHarvestTag(g_emHarvestTag.StandCollection));
                },
            },

            //砍掉
            new ThingUIActionBntCMD("Log",false, new List<string>(){"Harvest"}){
                Name = "砍伐",
                Desc = "砍伐这棵树木",
                Icon = "res/Sprs/ui/icon_kanfa02",
                 WorkKind =g_emBehaviourWorkKind.Cutoff,
                IsVaild = (t,a) => {
                     PlantThing plant = t as PlantThing;
                     // Plants in HarvestedDie are excluded. Any other plant with GrowProgress
                     // above zero and the Cut tag qualifies.
                     if(plant.PlantState == g_emPlantState.HarvestedDie)return false;
                    return plant.GrowProgress > 0 && plant.def.Harvest.CheckHarvestTag(g_emHarvestTag.Cut);
                },
            },

            //清除
             new ThingUIActionBntCMD("Cutoff",true, new List<string>(){"Harvest"}){
                Name = "移除",
                Desc = "移除这个植物",
                Icon = "res/Sprs/ui/icon_gechu02",
                 WorkKind =g_emBehaviourWorkKind.Cutoff,
                 IsVaild = (t,a) => {
                     PlantThing plant = t as PlantThing;
                     if(plant.def.Plant.Kind == g_emPlantKind.Mine || plant.def.Plant.Kind ==  g_emPlantKind.Object)return false;
                    // Covers what Log does not: grown plants without the Cut tag, plus any
                    // HarvestedDie plant, in both cases excluding the Mine and Object kinds.
                    // Example: a Cut-tagged tree normally offers Log; once it is HarvestedDie, Log
                    // rejects it and this entry accepts it.
                    return (plant.GrowProgress > 0 &&  !plant.def.Harvest.CheckHarvestTag(g_emHarvestTag.Cut)) || plant.PlantState == g_emPlantState.HarvestedDie;
                },
            },
        }},

        { g_emSelectThingSort.Area , new List<ThingUIActionBntBase>(){

            new ThingUIActionBntBase(){
                Name = "仓库筛选",
                Desc ="修改仓库储存类型",
                Icon = "res/Sprs/ui/icon_dakai01",
                Act = (t,a) =>{
                    // a is cast with as to AreaStorage and handed to the storage window. Neither
                    // this entry nor the next sets an IsVaild.
                    Wnd_StorageArea.Instance.Select(a as AreaStorage);
                },
            },

             new ThingUIActionBntBase(){
                Name = "重新整理",
                Desc ="重新整理仓库",
                Icon = "res/Sprs/ui/icon_hand",
                Act = (t,a) =>{
                    (a as AreaStorage).CleanExcludeItems(true);
                },
            },
            //删除
            new ThingUIActionBntBase(){
                Name = "删除区域",
                Desc ="删除这个区域",
                 Hide = true,
                Icon = "res/Sprs/ui/icon_shanchuquyu01",
                IsVaild = (t,a) => {
                   // Requires the area to have grids: m_lisGrids is null-checked before Count is
                   // read.
                   return a.m_lisGrids != null && a.m_lisGrids.Count > 0;
                },
                Act = (t,a) =>{
                    // Removes every grid of the area in one call.
                    a.RemoveAllGrid();
                },
            },
        }},

        { g_emSelectThingSort.OnlyArea , new List<ThingUIActionBntBase>(){
            new ThingUIActionBntBase(){
                Flag = "PlantArea",
                Name = "种植物",
                Desc ="设置种植植物",
                Icon = "res/Sprs/ui/icon_what",
                Act = (t,a) =>{
                     // The candidate list is the biome's DisciplePlantAble when the AreaPlant is
                     // flagged IsDisciple, and PlantAble otherwise.
                     Wnd_SelectThing.Instance.Select(((AreaPlant)a).IsDisciple ? WorldMgr.Instance.curWorld.map.Biomedef.DisciplePlantAble : WorldMgr.Instance.curWorld.map.Biomedef.PlantAble ,
                        (rs)=>{
                            // An empty or null choice changes nothing. Otherwise the choice is
                            // first recorded with ReplayMgr and then stored as PlantName. In
                            // NewBee worlds, choosing Wheat finishes tutorial task 3 and choosing
                            // MagicHerb finishes task 12.
                            if(!string.IsNullOrEmpty(rs))
                            {
                                ReplayMgr.Instance.Record(new ReplayCommandPlantArea((AreaPlant)a, rs));
                                ((AreaPlant)a).PlantName = rs;
                                if(World.Instance.NewBee && rs == "Wheat")
                        TeachMgr.Instance.FinishTask(3);
                                if(World.Instance.NewBee && rs == "MagicHerb")
                        TeachMgr.Instance.FinishTask(12);
                            }
                        },"选择种植物",g_emThingType.Plant, true, null);
                },
            },

            //删除
            new ThingUIActionBntBase(){
                Name = "删除区域",
                Desc ="删除这个区域",
                 Hide = true,
                Icon = "res/Sprs/ui/icon_shanchuquyu01",
                IsVaild = (t,a) => {
                   // Same grid check and removal as the delete entry for the Area sort.
                   return a.m_lisGrids != null && a.m_lisGrids.Count > 0;
                },
                Act = (t,a) =>{
                   a.RemoveAllGrid();
                },
            },
        }},

        { g_emSelectThingSort.Npc, new List<ThingUIActionBntBase>(){

            //晋升内门弟子
            new ThingUIActionBntBase(){
                Name = "晋升内门",
                Desc ="将这个筑基成功的弟子晋升到内门",
                Icon = "res/Sprs/ui/icon_neimen",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Every condition must hold: alive, player-owned, able to act, not a visitor,
                    // not already a disciple, IsZhuJi, SchoolMgr Practice enabled, and not waiting
                    // on an apprenticeship.
                    return !n.IsDeath && n.IsPlayerThing && n.CanDoAction &&!n.IsVistor && !n.IsDisciple && n.PropertyMgr.Practice.IsZhuJi &&SchoolMgr.Instance.Practice && !n.PropertyMgr.Practice.IsWaitReceive();
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    // No command is queued: the promotion goes straight through SchoolMgr.
                    SchoolMgr.Instance.UpNpc2Disciple(n);
                },
            },

            //触发突破
            new ThingUIActionBntBase(){
                Name = "突破",
                Desc ="突破瓶颈",
                Icon = "res/Sprs/ui/icon_tupo01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Visitors, non-player NPCs and NPCs that fail CanDoMagic are rejected before
                    // TouchNeck is read.
                    if(n.IsVistor || !n.IsPlayerThing || !n.CanDoMagic())return false;
                    return n.PropertyMgr.Practice.TouchNeck;
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    // Opens the breakthrough window for this NPC. GetTargetPos reads Pos from a
                    // BrokenNeck command when one exists.
                    Wnd_BrokenNeck.Instance.ShowOrUpdate(n);
                },
                 GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;
                    CommandBrokenNeck cmd = n.CheckCommandSingle("BrokenNeck") as CommandBrokenNeck;
                    if(cmd == null)return Vector3.zero;
                    return cmd.Pos;
                },
            },

            //叫醒
            new ThingUIActionBntBase(){
                Name = "叫醒",
                Desc ="尝试叫醒这个人",
                Icon = "res/Sprs/ui/icon_jiaoxing01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Requires a sleeping, player-owned, non-visitor NPC whose HealthState is
                    // Normal.
                    return n.IsPlayerThing && !n.IsVistor && n.IsSleeping && n.HealthState == g_emNpcHealthState.Normal;
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    // The current job is interrupted with WeakUp, and then the SysCallUp modifier
                    // is added.
                    n.JobEngine.InterruptJob("WeakUp", true);
                    n.AddModifier("SysCallUp");
                },
            },

            //装备道具
            new ThingUIActionBntBase(){
                Name = "装备道具",
                Desc ="装备或者替换一个道具",
                Icon = "res/Sprs/ui/icon_zhuangbeidaoju01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // A queued EquipItem makes the entry valid before any other test runs, so it
                    // can still be pressed to finish that order even when the NPC no longer meets
                    // the later conditions.
                    if(n.CheckCommandSingle("EquipItem") != null)
                        return true;
                    if(!n.CanDoAction ||  n.Race.RaceType != g_emNpcRaceType.Wisdom ||  n.IsVistor || n.IsPuppet || n.IsZombie)return false;
                    return n.IsPlayerThing && !n.IsDeath && n.IsValid;
                },
                Act = (t,a) =>{
                     Npc n = t as Npc;
                     Command cmd = n.CheckCommandSingle("EquipItem");
                     // Toggle. With no EquipItem queued, IndividualCommand mode is entered with
                     // the EquipItem type; otherwise the queued command is finished.
                     if(cmd == null)
                     {
                         UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, n, g_emIndividualCommandType.EquipItem);
                     }
                     else
                     {
                         cmd.FinishCommand(true);
                     }
                },
                IsActed = (t,a) =>{
                    Npc n = t as Npc;
                    return !(n.CheckCommandSingle("EquipItem") == null);
                },
                 GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;
                    CommandEquipItem cmd = n.CheckCommandSingle("EquipItem") as CommandEquipItem;
                    if(cmd == null)return Vector3.zero;
                    return cmd.Pos;
                },
            },


            //进食
            new ThingUIActionBntBase(){
                Name = "食用",
                Desc ="选择并食用一个道具。\n角色会自动食用食物",
                Icon = "res/Sprs/ui/icon_shiyong01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Rejects NPCs that are invalid, corpses, visitors, puppets, zombies or unable
                    // to act. Getting past this line requires CanDoAction, so the last line
                    // returns false, and the player-owned NPCs are the ones that pass.
                    if(!n.IsValid ||n.IsCorpse  || n.IsVistor || !n.CanDoAction || n.IsPuppet || n.IsZombie )return false;
                    if(n.IsPlayerThing)return true;
                    return !n.CanDoAction;
                },
                Act = (t,a) =>{
                     Npc n = t as Npc;
                     // Shares the EatItem command and mode with the feed entry below, so both show
                     // as active together and pressing either one finishes the same order.
                     Command cmd = n.CheckCommandSingle("EatItem");
                     if(cmd == null)
                     {
                         UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, n, g_emIndividualCommandType.EatItem);
                     }
                     else
                     {
                         cmd.FinishCommand(true);
                     }
                },
                IsActed = (t,a) =>{
                    Npc n = t as Npc;
                    return !(n.CheckCommandSingle("EatItem") == null);
                },
                 GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;
                    CommandEatItem cmd = n.CheckCommandSingle("EatItem") as CommandEatItem;
                    if(cmd == null)return Vector3.zero;
                    return cmd.Pos;
                },
            },

            //喂食
            new ThingUIActionBntBase(){
                Name = "喂食",
                Desc ="选择一个道具,其他角色会将其喂给此角色。",
                Icon = "res/Sprs/ui/icon_shiyong01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // The opposite requirement to eating: CanDoAction must be false. Any NPC that
                    // is valid, not a corpse, puppet or zombie and cannot act passes, whether
                    // player-owned or not.
                    if(!n.IsValid ||n.IsCorpse || n.CanDoAction || n.IsPuppet || n.IsZombie)return false;
                    if(n.IsPlayerThing)return true;
                    return !n.CanDoAction;
                },
                Act = (t,a) =>{
                     Npc n = t as Npc;
                     Command cmd = n.CheckCommandSingle("EatItem");
                     if(cmd == null)
                     {
                         UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, n, g_emIndividualCommandType.EatItem);
                     }
                     else
                     {
                         cmd.FinishCommand(true);
                     }
                },
                IsActed = (t,a) =>{
                    Npc n = t as Npc;
                    return !(n.CheckCommandSingle("EatItem") == null);
                },
                 GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;
                    CommandEatItem cmd = n.CheckCommandSingle("EatItem") as CommandEatItem;
                    if(cmd == null)return Vector3.zero;
                    return cmd.Pos;
                },
            },

            //接受
             new ThingUICommandDefine.ThingUIActionBntCMD("WalkerAccept", true){
                Name = "收留",
                Desc ="留下这个角色",
                Icon = "res/Sprs/ui/icon_bangzhu01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Reads the HelperType special flag as a number. Accepting requires the value
                    // 2 or 3, and the help entry requires 1.
                    int welp = n.CheckSpecialFlag(g_emNpcSpecailFlag.HelperType);
                  return n.Rank == g_emNpcRank.Joiner && (welp == 2 || welp == 3) && n.CanDoAction && n.HasSpecialFlag( g_emNpcSpecailFlag.WaitHelping);
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    string cmdname = "WalkerAccept";
                    // This Act overrides the constructor's DoAct. IsActed is still CheckActed on
                    // WalkerAccept. An existing command is removed; otherwise the capacity test
                    // runs before one is added.
                    List<Command> lis = t.CheckCommand( cmdname);
                    if(lis != null && lis.Count > 0)
                    {
                        t.RemoveCommand(cmdname);
                    }
                    else
                    {
                        int wtype = n.CheckSpecialFlag(g_emNpcSpecailFlag.HelperType);
                        // Capacity test, skipped when HelperType is 3: current members plus those
                        // waiting for acceptance must stay below GetSchoolMaxNpc for the school
                        // level. With a cap of 20, 18 members and 2 waiting gives 20, which blocks
                        // with a tip.
                        if( wtype != 3 && SchoolMgr.Instance.GetNpcCount() + SchoolMgr.Instance.GetSchoolData(g_emSchoolData.WaitAccept) >= GameDefine.GetSchoolMaxNpc(SchoolMgr.Instance.Level) )
                        {
                            Wnd_Message.Show(string.Format("门派弟子数量达到上限:{0}。\n你可以扩大门派规模或者将其他弟子踢出门派。",GameDefine.GetSchoolMaxNpc(SchoolMgr.Instance.Level)),Wnd_Message.g_emWndMessageMode.Tip);
                            return;
                        }
                        if(lis == null || lis.Count ==0)
                        {
                            t.AddCommand(cmdname);
                        }

                    }
                },
            },

            //查看帮助列表
             new ThingUICommandDefine.ThingUIActionBntCMD("WalkerHelp", true){
                Name = "帮助",
                Desc ="为他提供帮助",
                Icon = "res/Sprs/ui/icon_bangzhu01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    int welp = n.CheckSpecialFlag(g_emNpcSpecailFlag.HelperType);
                    // Requires a Joiner with HelperType 1 who can act. The inherited DoAct and
                    // CheckActed toggle WalkerHelp and remove no linked commands.
                    return n.Rank == g_emNpcRank.Joiner  && welp == 1 && n.CanDoAction;
                },
            },

            //请教
            new ThingUIActionBntBase(){ Name = "请教",
                Desc ="请教神秘人。",
                Icon = "res/Sprs/ui/icon_bangzhu01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    if(!n.CanDoAction)return false;
                    // Offered only for an NPC that can act and carries the FLAG_ISTEACHER special
                    // flag.
                    if(!n.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_ISTEACHER))return false;
                    return true;
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    CommandSimpleAction ca = n.CheckCommandSingle("SimpleAction")  as CommandSimpleAction;
                    // Same flagged SimpleAction toggle as the well entry, keyed on NeedTeach and
                    // placed on the NPC.
                    if(ca != null && ca.Flag == "NeedTeach")
                    ca.FinishCommand(true);
                    else
                    n.AddSimpleActionCommand(5,"ksXL","请教","NeedTeach");
                },
                IsActed = (t,a) =>{
                    Npc n = t as Npc;
                    CommandSimpleAction ca = n.CheckCommandSingle("SimpleAction")  as CommandSimpleAction;
                    if(ca != null && ca.Flag == "NeedTeach")
                    return true;
                    return false;
                },
            },

            //劝说
             new ThingUICommandDefine.ThingUIActionBntCMD("WalkerPersuade", true){
                Name = "劝说",
                Desc ="试着劝说这个人留在门派",
                Icon = "res/Sprs/ui/icon_quanshuo01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Requires either a Joiner with HelperType 1 or any visitor, who must also be
                    // able to act and carry WaitHelping.
                    return ((n.Rank == g_emNpcRank.Joiner && n.CheckSpecialFlag(g_emNpcSpecailFlag.HelperType) == 1) || n.IsVistor)&& n.CanDoAction && n.HasSpecialFlag( g_emNpcSpecailFlag.WaitHelping);
                },
                Act = (t,a) =>{
                    Npc tnpc = t as Npc;
                    string CommandName = "WalkerPersuade";
                    // Toggle. A queued WalkerPersuade is removed; otherwise two capacity tests run
                    // before a persuader is picked.
                    List<Command> lis = t.CheckCommand(CommandName, false);
                    if(lis != null && lis.Count > 0)
                    {
                        t.RemoveCommand(CommandName);
                    }
                    else
                    {
                      // The same school cap test as accepting, without the HelperType exemption.
                      if(SchoolMgr.Instance.GetNpcCount() + SchoolMgr.Instance.GetSchoolData(g_emSchoolData.WaitAccept) >= GameDefine.GetSchoolMaxNpc(SchoolMgr.Instance.Level) )
                            {
                                Wnd_Message.Show(string.Format("门派弟子数量达到上限:{0}。\n你可以扩大门派规模或者将其他弟子踢出门派。"
                                    ,GameDefine.GetSchoolMaxNpc(SchoolMgr.Instance.Level)),Wnd_Message.g_emWndMessageMode.Tip);
                                return;
                            }
                            // When the target is a disciple, there must also be room under
                            // GetDiscipleMax, counting NumDisciple plus WaitReceive.
                            if(tnpc.IsDisciple && SchoolMgr.Instance.GetSchoolData(g_emSchoolData.NumDisciple) +  SchoolMgr.Instance.GetSchoolData( g_emSchoolData.WaitReceive) >= SchoolMgr.Instance.GetDiscipleMax())
                        {
                            Wnd_Message.Show(
                                string.Format("内门弟子数量达到上限:{0}。\n内门弟子数量受门派规模影响。\n你可以扩大门派规模或者将其他弟子踢出门派。",SchoolMgr.Instance.GetDiscipleMax())
                                ,Wnd_Message.g_emWndMessageMode.Tip);
                            return;
                        }
                        if(lis == null || lis.Count ==0)
                        {
                            // One persuader is picked from Normal rank, filtered to NPCs that can
                            // act. The chosen NPC's ID is stored as BindNpc on the newly added
                            // command. An empty or null result, or an ID that does not resolve to
                            // an Npc, adds nothing.
                            Wnd_SelectNpc.Instance.Select((ids)=>{
                                if(ids == null ||  ids.Count == 0)
                                {
                                    return;
                                }
                               Npc n = ThingMgr.Instance.FindThingByID(ids[0] ) as Npc;
                                if(n != null)
                                {
                                    CommandWalkerHelp ch = t.AddCommand(CommandName) as CommandWalkerHelp;
                                    ch.BindNpc = n.ID;
                                }
                            },g_emNpcRank.Normal, 1, 1, null, (n)=>{
                                return n.CanDoAction;
                            },"指定一个角色进行劝说", (persuader)=>{
                                // Tip shown for each candidate: s = target LogicStage² × 25,
                                // forced to 1 when it is zero; luck = persuader
                                // SocialContactBaseSuccess × target RealMoodValue ÷ s. Example:
                                // LogicStage 2 gives s = 100, so a base of 1.5 and a mood of 40
                                // give 0.6. At LogicStage 0, luck is simply base × mood.
                                float s = tnpc.PropertyMgr.Practice.LogicStage * tnpc.PropertyMgr.Practice.LogicStage * 25;
                                if(s == 0) s = 1;
                                float luck = persuader.GetProperty("SocialContactBaseSuccess") * tnpc.PropertyMgr.MoodData.RealMoodValue / s;
                                return string.Format("成功率:{0}\n",GameUlt.GetRateString(luck));
                            }
                            );
                        }
                    }
                },
                GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;
                    CommandWalkerHelp cmd = n.CheckCommandSingle("WalkerPersuade") as CommandWalkerHelp;
                    // A BindNpc of 0 means no persuader has been bound yet, and it is reported as
                    // Vector3.zero.
                    if(cmd == null || cmd.BindNpc == 0)return Vector3.zero;
                    return ThingMgr.Instance.FindThingByID(cmd.BindNpc).ViewPos;
                },
            },

            //解雇
             new ThingUICommandDefine.ThingUIActionBntCMD("WalkerExpel", true){
                Name = "驱逐",
                Desc ="我们什么都不会答应你，你走吧",
                Icon = "res/Sprs/ui/icon_quzhu01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Requires a Joiner with any HelperType flag, or a visitor who is not of
                    // Disciple rank. In both cases the NPC must be able to act and carry
                    // WaitHelping.
                    return ((n.Rank == g_emNpcRank.Joiner && n.HasSpecialFlag(g_emNpcSpecailFlag.HelperType)) || (n.IsVistor && n.Rank != g_emNpcRank.Disciple)) && n.CanDoAction && n.HasSpecialFlag( g_emNpcSpecailFlag.WaitHelping);
                },
            },

             //可以出去外面进行历练。
            new ThingUIActionBntBase(){
                Name = "历练",
                Desc ="前往其他地方进行历练",
                Icon = "res/Sprs/ui/icon_lilian01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Valid only while a GoMapExplore command exists, and IsActed always returns
                    // true, so this entry only ever cancels a trip that is already queued.
                    return n.CheckCommandSingle("GoMapExplore") != null;
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    n.RemoveCommand("GoMapExplore");
                },
                IsActed = (t,a) =>{
                    return true;
                },
            },

            //谁来拜师！
            new ThingUIActionBntBase(){
                Name = "拜师",
                Desc ="选择一个金丹期或以上境界的内门弟子拜师。",
                Icon = "res/Sprs/ui/icon_baishi01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    if(!n.CanDoAction || n.IsVistor || !n.IsPlayerThing || n.IsPuppet || n.IsZombie)return false;
                    // Requires a player-owned NPC that can act and is not a visitor, puppet or
                    // zombie. The NPC must either already be waiting for a master, or be a
                    // Disciple with no master (MasterID 0) and no apprentices.
                    return n.PropertyMgr.Practice.IsWaitReceive() || (n.Rank == g_emNpcRank.Disciple && n.PropertyMgr.Practice.MasterID == 0 && (n.PropertyMgr.Practice.ApprenticeList == null || n.PropertyMgr.Practice.ApprenticeList.Count == 0));
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    // A pending request is cancelled. Otherwise a master is picked and
                    // PreApprentice is called with that master.
                    if(n.PropertyMgr.Practice.IsWaitReceive()){
                        n.PropertyMgr.Practice.CancelApprentice();
                    }
                    else
                    {
                        Wnd_SelectNpc.Instance.Select((ids)=>{
                            if(ids != null && ids.Count > 0)
                            {
                                Npc master = ThingMgr.Instance.FindThingByID(ids[0]) as Npc;
                                n.PropertyMgr.Practice.PreApprentice(null, master);
                            }
                        },g_emNpcRank.Disciple,1,1,null,(master)=>{
                            // Master filter: rejects the NPC itself, masters below GongStateLevel
                            // 3, a master whose own MasterID is this NPC, and masters with 8 or
                            // more apprentices. A null ApprenticeList counts as none.
                            if(master == t)return false;
                            return master.PropertyMgr.Practice.GongStateLevel >= 3 && master.PropertyMgr.Practice.MasterID != n.ID && (master.PropertyMgr.Practice.ApprenticeList == null || master.PropertyMgr.Practice.ApprenticeList.Count < 8);
                        } ,"请选择合适的内门弟子");
                    }
                },
                IsActed = (t,a) =>{
                    Npc n = t as Npc;
                    return n.PropertyMgr.Practice.IsWaitReceive();
                },
                GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;

                    // Points at the master named by MasterID. If the lookup returns null,
                    // Vector3.zero is returned.
                    Thing master = ThingMgr.Instance.FindThingByID(n.PropertyMgr.Practice.MasterID);
                    if(master != null)
                    {
                        return master.ViewPos;
                    }
                    return Vector3.zero;
                },
            },

            //画符
            new ThingUIActionBntBase(){
                Name = "画符",
                Desc ="绘制一张灵符。",
                Icon = "res/Sprs/ui/icon_huafu01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Rejects non-player NPCs, NPCs failing CanDoMagic, visitors, and NPCs whose
                    // LostHand flag is 2 or more. Only Disciple rank passes after that.
                    if(!n.IsPlayerThing || !n.CanDoMagic() || n.IsVistor || n.CheckSpecialFlag(g_emNpcSpecailFlag.LostHand) >= 2)return false;
                     return n.IsPlayerThing && n.Rank == g_emNpcRank.Disciple;
                },
                Act = (t,a) =>{
                    // Toggle. With no PaintCharm queued, IndividualCommand mode is entered with
                    // the PaintCharm type; otherwise the queued command is removed.
                    if(t.CheckCommandSingle("PaintCharm") == null)
                    {
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, null,
                            t, g_emIndividualCommandType.PaintCharm);
                    }
                    else
                    {
                        t.RemoveCommand("PaintCharm");
                    }
                },
                IsActed = (t,a) =>{
                     return !(t.CheckCommandSingle("PaintCharm") == null);
                },
                 GetTargetPos = (t,a) =>{
                    CommandPaintCharm cmb = t.CheckCommandSingle("PaintCharm") as CommandPaintCharm;
                    if(cmb == null)return Vector3.zero;
                    return cmb.Pos;
                },
            },

            //炼宝
            new ThingUIActionBntBase(){
                Name = "炼宝",
                Desc ="将一个普通物品炼制成战斗法宝,需要[color=#FF0000]炼宝台[/color]。",
                Icon = "res/Sprs/ui/icon_lianbao01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    if(!n.CanDoMagic() || n.IsVistor)return false;
                    // A Handwork job ban rejects the NPC. Separately, IsEnable requires at least
                    // one building tagged Refining in the warehouse.
                    if(n.PropertyMgr.IsJobBan(g_emBehaviourWorkKind.Handwork))return false;
                    return n.IsPlayerThing && n.Rank == g_emNpcRank.Disciple;
                },
                IsEnable = (t,a) =>{
                    return World.Instance.Warehouse.GetBuildingCountByTag("Refining") > 0;
                },
                Act = (t,a) =>{
                    if(t.CheckCommandSingle("RefiningFabao") == null)
                    {
                        // Same toggle as charm painting, but on RefiningFabao, with an extra 0
                        // passed to the mode.
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, null,
                            t, g_emIndividualCommandType.RefiningFabao, 0);
                    }
                    else
                    {
                        t.RemoveCommand("RefiningFabao");
                    }
                },
                IsActed = (t,a) =>{
                    return !(t.CheckCommandSingle("RefiningFabao") == null);
                },
                 GetTargetPos = (t,a) =>{
                    CommandRefiningFabao cmb = t.CheckCommandSingle("RefiningFabao") as CommandRefiningFabao;
                    if(cmb == null)return Vector3.zero;
                    return cmb.Pos;
                },
            },

            //炼丹
            new ThingUIActionBntBase(){
                Name = "炼丹",
                Desc ="炼制一炉丹药,需要[color=#FF0000]炼丹炉[/color]。",
                Icon = "res/Sprs/ui/icon_liandan01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                     if(!n.CanDoMagic() || n.IsVistor)return false;
                    // A Treat job ban rejects the NPC. IsEnable requires a building tagged
                    // RefiningDan.
                    if(n.PropertyMgr.IsJobBan(g_emBehaviourWorkKind.Treat))return false;
                    return n.IsPlayerThing && n.Rank == g_emNpcRank.Disciple;
                },
                 IsEnable = (t,a) =>{
                    return World.Instance.Warehouse.GetBuildingCountByTag("RefiningDan") > 0;
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    // Five parallel lists are filled in step, one slot per offered formula. The
                    // picker result and the render callback index defnames and elements by the
                    // same position, so an entry must be added to every list together.
                    List<string> names = new List<string>();
                    List<string> tips = new List<string>();
                    List<bool> rateTag = new List<bool>();
                    List<string> defnames = new List<string>();
                    List<int> elements = new List<int>();
                    int mdcSkill = n.PropertyMgr.SkillData.GetSkillLevel(g_emNpcSkillType.Medicine);
                    foreach(var child in PracticeMgr.Instance.DanFormulaDefs)
                    {
                        // A formula is offered when its def has Normal above zero or when this
                        // NPC's DanFormulas contains its key.
                        if(child.Value.Normal > 0 || n.PropertyMgr.Practice.DanFormulas.Contains(child.Key))
                        {
                            ThingDef def = ThingMgr.Instance.GetDef(g_emThingType.Item, child.Value.ItemName);
                            names.Add( def.ThingName );
                            elements.Add((int)def.ElementKind);
                            // Required LingV is 200 × max(1, Rate − 5)³. Rate 7 gives 200 × 8 =
                            // 1600; any Rate of 6 or less gives 200.
                            float lv = 200 * Mathf.Pow( Mathf.Max(1,( def.Rate - 5)) , 3);

                            // rateTag is true only when both the Medicine skill level and LingV
                            // reach their thresholds. Each shortfall also appends a red line to
                            // the tip.
                            rateTag.Add(mdcSkill >= child.Value.Level && n.LingV >= lv);
                            string tip = def.Desc;
                            if(mdcSkill < child.Value.Level)
                                tip += GameDefine.BindUBBColor(Color.red,"\n需要炼丹等级:" + child.Value.Level);
                            if(n.LingV < lv)
                                tip += GameDefine.BindUBBColor(Color.red,"\n需要灵气:" + lv);
                            tip += "\n\n" + GameDefine.GetBeMadeTip(def.Item.BeMade);

                            tips.Add( tip );
                            defnames.Add(child.Key);
                        }
                    }

                    // A null result cancels. Otherwise the first chosen index is mapped through
                    // defnames to the formula key that RefiningDan mode receives.
                    Wnd_SelectCommon.Instance.Select(names,(rs)=>{
                        if(rs == null)return;
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, null,
                            t, g_emIndividualCommandType.RefiningDan, defnames[rs[0]]);
                    },1,1,null,null,tips,rateTag,"选择要炼制的丹药",(item,index)=>{
                        // The render callback looks up the formula by its index again to set the
                        // item's icon, its colour and its element index.
                        DanFormulaDef dd = PracticeMgr.Instance.GetDanFormulaDef(defnames[index]);
                        ThingDef def = ThingMgr.Instance.GetDef(g_emThingType.Item,dd.ItemName);
                        item.icon = def.GetTexPath();
                        item.m_icon.color = def.Color;
                        item.m_element.m_Fouls.selectedIndex = elements[index];
                    });
                },

                IsActed = (t,a) =>{
                    // This entry never shows as active.
                    return false;
                },
            },

            //传授
            new ThingUIActionBntBase(){
                Name = "传授",
                Desc ="传授给徒弟符合其境界的秘籍，弟子的参悟经验消耗减半。",
                Icon = "res/Sprs/ui/icon_chuanshou01",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                   // Requires an NPC that passes CanDoMagic, is not a visitor and has at least one
                   // apprentice. It must also be a living, valid, player-owned Disciple.
                   if(!n.CanDoMagic() || n.IsVistor || n.PropertyMgr.Practice.ApprenticeList == null || n.PropertyMgr.Practice.ApprenticeList.Count == 0)return false;
                     return n.IsPlayerThing && !n.IsDeath && n.IsValid && n.Rank == g_emNpcRank.Disciple;

                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    // Toggle. With no TeachHim queued, IndividualCommand mode is entered with the
                    // Teach type; otherwise TeachHim is removed.
                    Command cmd = n.CheckCommandSingle("TeachHim");
                    if(cmd == null)
                    {
                        UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, n, g_emIndividualCommandType.Teach);
                    }
                    else
                    {
                        n.RemoveCommand("TeachHim");
                    }
                },
                IsEnable = (t,a) =>{
                    return true;
                },
                IsActed = (t,a) =>{
                    Npc n = t as Npc;
                    return !(n.CheckCommandSingle("TeachHim") == null);
                },
                 GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;
                    CommandTeachHim cmd = n.CheckCommandSingle("TeachHim") as CommandTeachHim;
                    if(cmd == null)return Vector3.zero;
                    return cmd.Pos;
                },
            },

            //狩猎
            new ThingUIActionBntCMD( "Hunting",true, new List<string>()){
                Name = "狩猎",
                Desc = "狩猎这个动物并进行屠宰",
                Icon = "res/Sprs/ui/icon_hunt",
                WorkKind =g_emBehaviourWorkKind.Hunting,
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Applies only to a living animal that is not player-owned. The empty links
                    // list means nothing else is cancelled.
                    if(n.IsPlayerThing || (n.Race.RaceType != g_emNpcRaceType.Animal || n.IsDeath) )
                        return false;
                     return true;
                },
            },
            //屠宰
            new ThingUIActionBntCMD( "Slaughter",true, new List<string>()){
                Name = "屠宰",
                Desc = "屠宰这个动物获得产物。",
                Icon = "res/Sprs/ui/icon_tuzai01",
                WorkKind =g_emBehaviourWorkKind.Hunting,
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Applies only to a dead, non-player NPC of a race other than Wisdom.
                    if(n.IsPlayerThing || (n.Race.RaceType == g_emNpcRaceType.Wisdom || !n.IsDeath) )
                        return false;
                     return true;
                },
            },
            //搜索尸体
            new ThingUIActionBntCMD( "Seach",true, new List<string>()){
                Name = "搜索",
                Desc = "搜索这个角色，获得他身上的道具。",
                Icon = "res/Sprs/ui/icon_hand",
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Rejects player-owned non-visitors, anyone able to act, and races other than
                    // Wisdom. What remains are Wisdom NPCs that cannot act and are either visitors
                    // or not player-owned.
                    if(( n.IsPlayerThing && !n.IsVistor) || (n.CanDoAction || n.Race.RaceType != g_emNpcRaceType.Wisdom) )
                        return false;
                     return true;
                },
            },
            //搬运
            new ThingUIActionBntBase(){
                Name = "移动",
                Desc = "搬运并移动这个角色到指定地点。",
                Icon = "res/Sprs/ui/icon_yidong01",
                WorkKind =g_emBehaviourWorkKind.Carry,
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Rejects living player-owned NPCs and anyone able to act. Player corpses and
                    // incapacitated non-player NPCs remain.
                    if((n.IsPlayerThing && !n.IsCorpse) || (n.CanDoAction) )
                        return false;
                     return true;
                },
                Act = (t,a) =>{
                     Npc n = t as Npc;
                     // Toggle. With no MoveNpc queued, IndividualCommand mode is entered with the
                     // MoveNpc type; otherwise the queued command is removed.
                     Command cmd = n.CheckCommandSingle("MoveNpc");
                     if(cmd == null)
                     {
                         UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, t, g_emIndividualCommandType.MoveNpc);
                     }
                     else
                     {
                        n.RemoveCommand("MoveNpc");
                     }
                },
                IsActed = (t,a) =>{
                    Npc n = t as Npc;
                    return !(n.CheckCommandSingle("MoveNpc") == null);
                },
                 GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;
                    CommandMoveNpc cmd = n.CheckCommandSingle("MoveNpc") as CommandMoveNpc;
                    if(cmd == null)return Vector3.zero;
                    return cmd.Pos;
                },
            },

            //埋葬
            new ThingUIActionBntBase(){
                Name = "埋葬",
                Icon = "res/Sprs/ui/icon_maizang01",
                Desc = "埋葬这个尸体，需要选择一个空闲的墓地。",
                WorkKind =g_emBehaviourWorkKind.Carry,
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Any corpse qualifies, player-owned or not.
                    return n.IsCorpse;
                },
                Act = (t,a) =>{
                    Npc n = t as Npc;
                    Command cmd = n.CheckCommandSingle("BuryMe");
                    if(cmd == null)
                    {
                        UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                         UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, t, g_emIndividualCommandType.Bury);
                    }
                    else
                    {
                        n.RemoveCommand("BuryMe");
                    }
                },
                 IsEnable = (t,a) =>{
                    return true;
                },
               IsActed = (t,a) =>{
                    Npc n = t as Npc;
                    return !(n.CheckCommandSingle("BuryMe") == null);
                },
                 GetTargetPos = (t,a) =>{
                    Npc n = t as Npc;
                    CommandBuryMe cmd = n.CheckCommandSingle("BuryMe") as CommandBuryMe;
                    if(cmd == null)return Vector3.zero;
                    // Points at the grave building stored on the BuryMe command.
                    return cmd.Building.ViewPos;
                },
            },
            //阴神夺舍---
            new ThingUIActionBntBase(){
                Name = "阴神夺舍",
                Icon = "res/Sprs/ui/icon_yinshen01",
                Desc = "低端夺舍方式，夺取一个无修为活物的身体。永久降低全部属性。",
                WorkKind =g_emBehaviourWorkKind.Carry,
                IsVaild = (t,a) => {
                    Npc n = t as Npc;
                    // Requires a player-owned, dead but not yet corpse NPC who is not a visitor,
                    // puppet or zombie and passes CheckMagic for RobBodyLow. Act passes that magic
                    // name on to the mode.
                    return n.IsPlayerThing && !n.IsVistor && !n.IsPuppet && !n.IsZombie && n.IsDeath && ! n.IsCorpse && n.PropertyMgr.Practice.CheckMagic("RobBodyLow");
                },
                Act = (t,a) =>{
                    UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                    UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, t, g_emIndividualCommandType.RobBodyLow,"RobBodyLow");
                },
                IsEnable = (t,a) =>{
                    return true;
                },
            },
            //阳神夺舍---
            new ThingUIActionBntBase(){
                Name = "阳神夺舍",
                Icon = "res/Sprs/ui/icon_yangshen01",
                Desc = "高级夺舍方式，完全夺取一个无修为活物的身体，无负面作用。",
                WorkKind =g_emBehaviourWorkKind.Carry,
                IsVaild = (t,a) => {
                     Npc n = t as Npc;
                    // Same conditions as the low form, with RobBodyHigh checked and passed
                    // instead.
                    return n.IsPlayerThing && !n.IsVistor && !n.IsPuppet && !n.IsZombie && n.IsDeath && ! n.IsCorpse && n.PropertyMgr.Practice.CheckMagic("RobBodyHigh");
                },
                Act = (t,a) =>{
                    UIMainMenuListDef_Data mdata = new UIMainMenuListDef_Data() { Icon ="res/Sprs/ui/flag" };
                    UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, mdata, t, g_emIndividualCommandType.RobBodyHigh,"RobBodyHigh");
                },
                IsEnable = (t,a) =>{
                    return true;
                },
            },
        }},
    };

    /// <summary>
    /// A button built from a command name alone. Act toggles that command on the thing, and IsActed
    /// reports whether any valid instance of it is queued.
    /// </summary>
    public class ThingUIActionBntCMD : ThingUIActionBntBase
    {
        protected string CommandName;
        /// <summary>
        /// Names of commands that adding CommandName removes. It may be null, which DoAct allows
        /// for.
        /// </summary>
        List<string> Links = new List<string>();
        /// <summary>
        /// Act and IsActed are assigned here, so an object initializer that sets either one
        /// replaces it, as Dismantle, WalkerAccept and WalkerPersuade do with Act.
        /// </summary>
        public ThingUIActionBntCMD(string cmd , object param = null, List<string> linkcmds = null)
        {
            CommandName = cmd;
            Links = linkcmds;
            Act = DoAct;
            IsActed = CheckActed;
        }

        /// <summary>
        /// The same lookup as CheckActed, with false as the second argument. With none queued,
        /// CommandName is added and then each linked command is removed; otherwise CommandName is
        /// removed.
        /// </summary>
        void DoAct(Thing t, AreaBase a)
        {
            List<Command> lis = t.CheckCommand(CommandName, false);
            if(lis == null || lis.Count == 0)
            {
                t.AddCommand(CommandName);

                // Linked commands are removed only when adding, never when cancelling, and a null
                // Links list skips this step.
                if(Links != null){
                    Links.ForEach((name)=>{
                        t.RemoveCommand(name);
                    });
                }
            }
            else
            {
                t.RemoveCommand(CommandName);
            }
        }

        /// <summary>
        /// Active only if at least one queued command passes IsValid. A null list and a list of
        /// invalid commands both count as inactive.
        /// </summary>
        bool CheckActed(Thing t, AreaBase a)
        {
            List<Command> lis = t.CheckCommand(CommandName, false);
            if(lis == null)return false;
            foreach(Command c in lis)
            {
                if(c.IsValid())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
