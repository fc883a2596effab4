/*
 * Runs a scripted sequence as one Unity coroutine: DoTest chains dialogue, teaching popups, camera
 * moves and waits on scene state, and at many steps it waits for the player to click the masked UI
 * element or thing it points at. Scene objects are reached through fixed thing IDs and grid keys
 * held in fields and looked up through ThingMgr. Two counters nest side effects: HideUI and ShowUI
 * hide the game UI only on the first hide and restore it when the count returns to zero, and
 * LockInput and UnLockInput keep IsLockInput true until every lock is released. Both MoveCamera
 * overloads wrap each camera move in a HideUI and ShowUI pair and save and restore JustThing on
 * the select mode.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Util;
using XiaWorld.AVG;
using XiaWorld.UI;
using XiaWorld.UI.InGame;

namespace XiaWorld
{
	/// <summary>
	/// The thing IDs used by DoTest must match the loaded scene. Each lookup result is cast with as
	/// and then used without a null check, so a missing or differently typed thing throws and stops
	/// the coroutine.
	/// </summary>
	public class TeachExMgr : IManagerModule
	{
		/// <summary>
		/// Set in Init and cleared in Destroy, so it is null before Init and after Destroy.
		/// </summary>
		public static TeachExMgr Instance { get; private set; }

		/// <summary>
		/// Changed only by LockInput and UnLockInput. It becomes true on any lock and turns false
		/// again only when LockCount drops back to zero.
		/// </summary>
		public bool IsLockInput { get; private set; }

		/// <summary>
		/// Nesting depth of HideUI calls. ShowUI clamps it at zero, so an unmatched ShowUI cannot
		/// drive it negative.
		/// </summary>
		private int HideUICount;

		/// <summary>
		/// Number of outstanding LockInput calls. UnLockInput returns early at zero, so the count
		/// never goes below zero.
		/// </summary>
		private int LockCount;

		/// <summary>
		/// The last entry equals Zhujue. Loops over PNpcs that skip id == Zhujue act on every other
		/// entry, while the first loop in DoTest does not skip it.
		/// </summary>
		private int[] PNpcs = new int[]{ 118721, 118713, 118710, 118704, 118698, 118695, 165290, 165269 ,241767 };

		/// <summary>
		/// Same value as the fourth DNpcs entry. DoTest frees this npc before the rest of DNpcs.
		/// </summary>
		private int D1Npc = 160946;

		/// <summary>
		/// Paired index by index with DNpcs when the fight starts. ENpcs[0] is also the target the
		/// master fights and casts at.
		/// </summary>
		private int[] ENpcs = new int[]{ 169603, 169609, 169615, 169620, 169627 };

		private int[] DNpcs = new int[]{ 217597, 156621, 217594, 160946, 217591 };

		/// <summary>
		/// Looked up once in DoTest as zj, the npc that carries out every player-directed step.
		/// </summary>
		private int Zhujue = 241767;
		private int Master = 112696;

		private int Mine = 988;
		private int MineMaker = 266708;

		/// <summary>
		/// ZhenId must resolve to a BuildingThing whose Helper is a BuildingHelperZhen. smid is the
		/// npc selected in the first panel step.
		/// </summary>
		private int ZhenId = 82091;
		private int smid = 118757;

		public override void Init()
		{
			Instance = this;
		}

		public override void Destroy()
		{
			Instance = null;
		}

		/// <summary>
		/// Starts DoTest as a coroutine on GameWatch.Instance, which drives every yield in it.
		/// </summary>
		public void Test()
		{
			GameWatch.Instance.StartCoroutine(DoTest());
		}

		/// <summary>
		/// Each yield return holds the sequence until that step ends: a talk or teach popup closes,
		/// a camera move finishes, a masked object is clicked, or a WaitUntil condition on the
		/// scene turns true. The order matters because later steps read what earlier ones created.
		/// For example, the equip step waits on the item dropped just before it, and the build step
		/// reads the building placed in the step before.
		/// </summary>
		public IEnumerator DoTest()
		{
			if (Wnd_GM.Instance != null)
			{
				Wnd_GM.Instance.Hide();
			}

			// Looked up once here and reused through the whole sequence. Each as-cast yields null
			// if the ID is missing or belongs to another type.
			var master = ThingMgr.Instance.FindThingByID(Master) as Npc;
			var zj = ThingMgr.Instance.FindThingByID(Zhujue) as Npc;
			var minemaker = ThingMgr.Instance.FindThingByID(MineMaker) as BuildingThing;
			var building = ThingMgr.Instance.FindThingByID(ZhenId) as BuildingThing;
			var sm = ThingMgr.Instance.FindThingByID(smid) as Npc;
			// Starts the first weather. A later BeginWeather call switches to a different one when
			// the attack begins.
			World.Instance.Weather.BeginWeather("Rainstorm_Teach2",true);

			// Hides seven parts of the main window. Later steps show m_n70, m_gameplay, m_buildbnt
			// and m_MainMenu only when the player must click them, and m_n70 and m_gameplay are
			// hidden again afterward.
			Wnd_GameMain.Instance.UIInfo.m_gameplay.visible = false;
			Wnd_GameMain.Instance.UIInfo.m_resfull.visible = false;
			Wnd_GameMain.Instance.UIInfo.m_msg.visible = false;
			Wnd_GameMain.Instance.UIInfo.m_MainMenu.visible = false;
			Wnd_GameMain.Instance.UIInfo.m_n70.visible = false;
			Wnd_GameMain.Instance.UIInfo.m_buildbnt.visible = false;
			Wnd_GameMain.Instance.UIInfo.m_guanxing.visible = false;

			GameWatch.Instance.PlayBGM("teach");
			GameWatch.Instance.ChangeMusicVolume(0.8f);
			LockInput();

			yield return Wnd_GameStartDesc.ShowWait("月轮山麓，太一门。\n 年关将至，虽然掌教为突破金丹境界，已闭关数日未曾露面。但举派上下已投身在新年将至的喜悦中，无不振奋…… ", 4.5f);

			UnLockInput();

			MapRender.Instance.AddXianHe();

			MainManager.Instance.Play();
			UILogicMode_Select.Instance.JustThing = -1;

			World.Instance.SetDay(50, 6f);
			// First HideUI call: HideUICount goes from 0 to 1, so the UI is hidden and one input
			// lock is taken until the matching ShowUI.
			HideUI();

			// Places the camera directly, keeping its z, before the first eased move.
			MapCamera.Instance.transform.position = new Vector3(54.5f, 100.6f, MapCamera.Instance.transform.position.z);
			MapCamera.Instance.MainCamera.orthographicSize = 6f;
			// Includes Zhujue, so zj also has LockStep cleared and 100 added to its Rest need.
			foreach (int id in PNpcs)
			{
				var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
				npc.LockStep = false;
				npc.Needs.AddNeedValue(g_emNeedType.Rest, 100f);
			}
			// The values after the position are the size and two further values passed unchanged
			// to MapCamera.MoveCamera. Inside the helper, HideUI raises HideUICount to 2 and
			// ShowUI drops it back to 1, so the UI stays hidden.
			yield return MoveCamera(new Vector3(54.5f, 91.8f, 0), 7.5f, 6.5f, 5f);

			var d1Npc = ThingMgr.Instance.FindThingByID(D1Npc) as Npc;
			d1Npc.LockStep = false;

			yield return MoveCamera(new Vector3(54.5f, 80, 0), 10, 5, 6f);


			// Same position as the previous move, with size 16 instead of 10, so only the zoom
			// changes.
			yield return MoveCamera(new Vector3(54.5f, 80, 0), 16, 3, 3);


			// Jumps the camera without easing before the next move.
			MapCamera.Instance.transform.position = new Vector3(93.567f, 79.391f, MapCamera.Instance.transform.position.z);
			MapCamera.Instance.MainCamera.orthographicSize = 10f;

			yield return MoveCamera(new Vector3(63.3f, 55.55f, 0), 7.5f, 10, 10);

			yield return MoveCamera(new Vector3(70.84f, 50.26f, 0), 12f, 5.5f, 5.5f);

			yield return MoveCamera(new Vector3(57.3f, 54.19f, 0), 7, 0.5f, 0.5f);
			//逛门派
			yield return new WaitForSeconds(2f);

			// Matches the HideUI above: HideUICount returns to 0, the UI shows and the lock taken
			// by HideUI is released.
			ShowUI();

			LockInput();
			//聊天
			yield return Wnd_TalkPanel.ShowTalk("弟子男", "听说二师兄昨日已经回山，此番历练又有奇遇……竟然寻得一块星髓，真让人眼红。", "Sound/Talk/1");
			yield return Wnd_TalkPanel.ShowTalk("弟子女", "是啊，就是不知道二师兄喜欢什么样的女孩子。哎呀！不过说起来，掌教真人此番闭关能进阶[color=#ff0000]上品金丹[/color]的话，我们太一门也称得上的名门大派了！", "Sound/Talk/2_2");
			yield return Wnd_TalkPanel.ShowTalk("弟子男", "掌教真人修为精深，一定没问题的……哎，你快看，师妹是怎么了，吃饭的时候还一脸不高兴，难道是我惹她不高兴了？", "Sound/Talk/3");
			yield return Wnd_TalkPanel.ShowTalk("弟子女", "不知道，但是我敢肯定，一定不是因为师兄你……", "Sound/Talk/4_2");

			yield return Wnd_Teach.ShowTeach(0, "角色的大部分信息(属性、情绪、健康等)都可以在角色面板查看到。\n情绪是角色最重要的模块，它反应了角色的喜怒哀乐，表达了角色的需求。\n[color=#9e6404]关心角色的情绪，并试图满足角色的需求，是维持门派良好运转的核心手段。[/color]", "ui/Teach/teach10", "Sound/Help/1");

			// The game stays paused while the player opens and closes the panels. Play is called
			// again after the attack begins.
			MainManager.Instance.Pause();
			Wnd_GameMain.Instance.ShowTeachPanel("查看情绪面板");
			Wnd_Arrow.Instance.ArrowThing(sm.ID, EFaceTo.Bottom, 0, -20);
			// SelectThing returns once the select mode reports sm as selected, and the arrow is
			// hidden only after that.
			yield return SelectThing(sm);
			Wnd_Arrow.Instance.Hide();
			yield return new WaitForSeconds(.3f);
			// Each LockObjectWait yields until the given object is clicked. The four clicks must
			// come in this order: the first info button, the second tab, m_n116, then the close
			// button.
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_thinginfo.m_NpcInfoBnts.GetChildAt(0));
			yield return Wnd_TeachMash.LockObjectWait(Wnd_NpcInfo.Instance.UIInfo.m_NpcInfoBnts.GetChildAt(1));
			yield return Wnd_TeachMash.LockObjectWait(Wnd_NpcInfo.Instance.UIInfo.m_n116);
			yield return Wnd_TeachMash.LockObjectWait(Wnd_NpcInfo.Instance.closeButton);
			ClearSelect();
			Wnd_GameMain.Instance.HideTeachPanel();
			yield return Wnd_TalkPanel.ShowTalk("弟子女", "嘿，别瞎琢磨啦！女人的心思呀，只有我们女人知道，你要是想……", "Sound/Talk/5_2");


			// The ENpcs group is released just before the camera shake and the music change.
			foreach (int id in ENpcs)
			{
				var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
				npc.LockStep = false;
			}

			// Waits for the DOTween shake to finish: 0.5 s long, strength 1, vibrato 10,
			// randomness 90.
			yield return MapCamera.Instance.MainCamera.DOShakePosition(0.5f, 1, 10, 90, true).WaitForCompletion();

			GameWatch.Instance.PlayBGM("BgmF",true);
			yield return Wnd_TalkPanel.ShowTalk("弟子男", "什么？", "Sound/Talk/6");

			MainManager.Instance.Play();
			World.Instance.Weather.BeginWeather("Rainstorm_Teach", true);
			GameWatch.Instance.ChangeMusicVolume(0.5f);

			yield return MoveCamera(new Vector3(119, 57, 0), 15, .1f, 2);
			yield return Wnd_TalkPanel.ShowTalk("女弟子", "竟有外道入侵！快迎敌！", "Sound/Talk/7_2");


			// Enables the OutFire behaviour on every PNpcs entry except Zhujue.
			foreach (int id in PNpcs)
			{
				if (id != Zhujue)
				{
					var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
					npc.JobEngine.ChangeBehaviourEnable(g_emBehaviourWorkKind.OutFire, true);
				}
			}

			// nn walks ENpcs in step with DNpcs and wraps to 0 at ENpcs.Length. With five entries
			// in each array, DNpcs[i] fights ENpcs[i]; a sixth DNpcs entry would fight ENpcs[0].
			int nn = 0;
			foreach (int id in DNpcs)
			{
				var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
				npc.LockStep = false;
				npc.FightWith(ThingMgr.Instance.FindThingByID(ENpcs[nn]) as Npc);
				nn++;
				if (nn >= ENpcs.Length)
					nn = 0;
				npc.FightBody.AutoNext = true;
			}

			yield return MoveCamera(new Vector3(86f, 66, 0), 20, 10, 5);
			ClearSelect();
			// Teach pages 1 and 2 pass null text and null image, giving only a sound path.
			yield return Wnd_Teach.ShowTeach(1, null, null, "Sound/Help/2");
			yield return Wnd_Teach.ShowTeach(2, null, null, "Sound/Help/3");

			Wnd_GameMain.Instance.ShowTeachPanel("利用WASD或者鼠标中键移动摄像头。");

			// Input is unlocked for the seven-second wait below, while the teach panel tells the
			// player how to move the camera.
			UnLockInput();
			UILogicMode_Select.Instance.JustThing = -1;

			yield return new WaitForSeconds(7f);

			ClearSelect();

			//准备制物相关

			master.SetPostion(12877, false, true);
			// The master and zj are placed on fixed grid keys with SetPostion. AddNodeWalkCost
			// adds 16 to the walk cost of the master's node.
			master.map.AddNodeWalkCost(12877, 16);

			// Both npcs get a JobIdle whose arguments are a long duration value, an animation name
			// and a label. zj also gets FLAG_NONEED, faces the master's position and plays the
			// same animation directly.
			master.JobEngine.BeginJobImmediately(JobMgr.Instance.CreateJob("JobIdle", null, new object[]
			{
				9999f,
				"dazuo",
				"打坐"
			}));
			zj.AddSpecialFlag(g_emNpcSpecailFlag.FLAG_NONEED, 1);
			zj.SetPostion(12748, false, true);
			zj.JobEngine.BeginJobImmediately(JobMgr.Instance.CreateJob("JobIdle", null, new object[]
			{
				9999f,
				"ketou",
				"等待"
			}));
			zj.view.Face2Pos(master.Pos,false);
			zj.PlayAnimation("ketou", true);
			zj.LockStep = false;
			LockInput();

			yield return MoveCamera(new Vector3(77, 100.2f, 0), 6f, 1,1);
			Wnd_GameMain.Instance.HideTeachPanel();

			// Sets LockStep again on every PNpcs entry except Zhujue, and on all of DNpcs and
			// ENpcs, while the master speaks. DNpcs and ENpcs are released again only after the
			// master's GoldLevel rises.
			foreach (int id in PNpcs)
			{
				if (id != Zhujue)
				{
					var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
					npc.LockStep = true;
				}
			}

			foreach (int id in DNpcs)
			{
				var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
				npc.LockStep = true;
			}

			foreach (int id in ENpcs)
			{
				var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
				npc.LockStep = true;
			}

			// This is a second LockInput while an earlier one is still held, so input stays locked
			// until both are released.
			LockInput();
			yield return Wnd_TalkPanel.ShowTalk("掌门", "我滞留结丹境界已久，奈何今日强敌入侵，我需要冒险突破以力挽狂澜。\n本门修行的《长生轮回经》需要在[color=#ff0000]水属性[/color]环境中才能突破成功,现在需要你帮忙建造寒晶鼎一座，以改变此处的五行风水。", "Sound/Talk/8");
			yield return Wnd_TalkPanel.ShowTalk(zj.GetName(), "尊掌门法旨！可是弟子尚为外门弟子，修为不足以忍受寒晶矿附近的酷寒。", "Sound/Talk/9");
			yield return Wnd_TalkPanel.ShowTalk("掌门", "赐你[color=#ff0000]太阳符[/color],此物可让你无视寒冷。速去速回。", "Sound/Talk/10");


			// Creates a spell item, marks it NeedClick and drops it at a fixed grid key. The equip
			// step below targets this item's position and ID.
			var item = PracticeMgr.Instance.RandomSpellItem("Item_SpellLv3", "Spell_TempLow2", 1, 1, -1, false);
			item.NeedClick = true;
			zj.map.DropItem(item, 13007);

			item.FoundMe();
			yield return Wnd_TalkPanel.ShowTalk("弟子", "弟子领命！", "Sound/Talk/11");

			MainManager.Instance.Pause();

			//选角色
			yield return Wnd_Teach.ShowTeach(0, "在游戏中，玩家不能直接控制角色，大部分交互指令都是通过命令指定的方式下达。\n点击对应功能按钮后选择交互对象，即可完成交互指令的下达。", "ui/Teach/teach1", "Sound/Help/4");

			Wnd_GameMain.Instance.ShowTeachPanel("选中需要装备符咒的角色。");
			Wnd_Arrow.Instance.ArrowThing(zj.ID, EFaceTo.Bottom, 0, -20);
			// Waits for zj to be selected and then for a click on the first command button. The
			// mask then locks onto the item's rectangle, and CommandLeave returns once the UI
			// leaves IndividualCommand mode.
			yield return SelectThing(zj);
			Wnd_GameMain.Instance.ShowTeachPanel("点击[装备道具]按钮。");
			Wnd_Arrow.Instance.Hide();
			yield return new WaitForSeconds(.3f);
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_thinginfo.m_cmdbnts.GetChildAt(0));
			Wnd_GameMain.Instance.ShowTeachPanel("点击[太阳符]完成装备命令。");

			Wnd_TeachMash.Instance.LockRect(item.Pos);

			Wnd_Arrow.Instance.ArrowThing(item.ID, EFaceTo.Bottom, 0, 0);

			yield return CommandLeave();
			Wnd_TeachMash.Instance.Hide();
	

			MainManager.Instance.Play();

			// zj is released and its idle job interrupted only after play resumes, which is after
			// the equip order was given while paused.
			zj.LockStep = false;
			zj.JobEngine.InterruptJob();
			
			ClearSelect();
			Wnd_GameMain.Instance.HideTeachPanel();
			// The only signal this code waits on for the equip to finish is AtG on the dropped
			// item turning false. A further 0.1 s passes before the game pauses.
			yield return new WaitUntil(() => item.AtG == false);


			yield return new WaitForSeconds(0.1f);

			MainManager.Instance.Pause();
			zj.LockStep = true;
			yield return Wnd_TalkPanel.ShowTalk("掌门", "很好，接下来你需要将后山的寒晶矿开采出来并熔炼成寒晶锭。熔炉就在矿山的旁边。", "Sound/Talk/12");
			yield return Wnd_TalkPanel.ShowTalk("弟子", "弟子领命！", "Sound/Talk/13");

			yield return MoveCamera(new Vector3(71.6f, 108.35f, 0), 6f,1f,1f);

			//开采
			yield return Wnd_Teach.ShowTeach(0, "游戏中的资源采集，也通过命令下达的方式来完成。\n游戏中针对不同的资源拥有不同的命令。\n例如[开采]对应[矿石]，[砍伐]对应[树木]。", "ui/Teach/teach2", "Sound/Help/5");
			Wnd_GameMain.Instance.ShowTeachPanel("发布开采命令");

			// The command bar is shown only for this step and hidden again once the Mine command
			// exists.
			Wnd_GameMain.Instance.UIInfo.m_n70.visible = true;

			yield return new WaitForFixedUpdate();
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_cmds.GetChildAt(2));

			var mthing = ThingMgr.Instance.FindThingByID(Mine);
			mthing.AddHealth(99999, g_emDamageSource.None);

			Wnd_Arrow.Instance.ArrowThing(Mine, EFaceTo.Top, 0, 0);
			Wnd_TeachMash.Instance.LockRect(mthing.Pos);
			// CheckCommandSingle returning non-null means a Mine command now sits on the target.
			yield return new WaitUntil(() => mthing.CheckCommandSingle("Mine") != null);
			Wnd_GameMain.Instance.UIInfo.m_n70.visible = false;
			UILogicMode_Select.Instance.JustThing = -1;
			ClearSelect();
			Wnd_Arrow.Instance.Hide();
			Wnd_TeachMash.Instance.Hide();

			yield return Wnd_Teach.ShowTeach(0, "命令被发布后,角色会根据[color=#ff0000]工作面板[/color]中的配置，自动承接对应的任务，并完成工作。", "ui/Teach/teach3", "Sound/Help/6");

			Wnd_GameMain.Instance.ShowTeachPanel("等待角色完成开采");

			MainManager.Instance.Play();

			HideUI();

			// From here the camera follows zj; MoveCamera or LockAtThing(null) ends that.
			MapCamera.Instance.LockAtThing(zj);

			UILogicMode_Select.Instance.JustThing = -1;
			// Enables Mine for zj, makes it the work passed to SetVipWork, releases zj and
			// interrupts its current job before the seven-second wait.
			zj.JobEngine.ChangeBehaviourEnable(g_emBehaviourWorkKind.Mine, true);
			zj.JobEngine.SetVipWork(g_emBehaviourWorkKind.Mine);
			zj.LockStep = false;
			zj.JobEngine.InterruptJob();

			yield return new WaitForSeconds(7f);

			ShowUI();
			yield return Wnd_Teach.ShowTeach(0, "[color=#ff0000]游戏速度[/color]是一项重要功能，你可以通过屏幕左上方的按钮，或者快捷键来调整游戏速度。\n[color=#9e6404]可以通过SPACE暂停，暂停状态下也可以正常发布命令[/color]", "ui/Teach/teach4", "Sound/Help/7");

			Wnd_GameMain.Instance.ShowTeachPanel("加快游戏速度。");

			Wnd_GameMain.Instance.UIInfo.m_gameplay.visible = true;
			yield return new WaitForFixedUpdate();
			Wnd_Arrow.Instance.ArrowUI(Wnd_GameMain.Instance.UIInfo.m_gameplay.GetChildAt(3), EFaceTo.Left);
			// Waits for a click on the fourth child of m_gameplay, the same element the arrow
			// points at.
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_gameplay.GetChildAt(3));
			Wnd_GameMain.Instance.UIInfo.m_gameplay.visible = false;

			HideUI();

			Wnd_GameMain.Instance.ShowTeachPanel("等待角色完成开采。");
			// Mining counts as done when AtG on the mine target turns false.
			yield return new WaitUntil(() => mthing.AtG == false);
			Wnd_GameMain.Instance.HideTeachPanel();

			// Interrupts zj's job with the System reason and a true flag, then locks zj and
			// releases the camera.
			zj.JobEngine.InterruptJob("System", true);
			zj.LockStep = true;

			MapCamera.Instance.LockAtThing(null);

			Wnd_GameMain.Instance.HideTeachPanel();
			ShowUI();
			LockInput();
			MainManager.Instance.Play(1f, false);
			yield return Wnd_TalkPanel.ShowTalk("掌门", "寒晶矿你已经拿到了，速去熔炉将其制成寒晶锭，身为外门弟子你应该知道该怎么做。", "Sound/Talk/14");

			yield return Wnd_TalkPanel.ShowTalk("弟子", "弟子领命！", "Sound/Talk/15");

			yield return MoveCamera(minemaker.Pos, 6f, 1f, 1f);

			yield return Wnd_Teach.ShowTeach(0, "生产命令需要在相应的建筑上发布，命令发布后角色会自动搬运原材料，并完成生产任务。", "ui/Teach/teach5", "Sound/Help/8");
			MainManager.Instance.Pause();
			Wnd_GameMain.Instance.ShowTeachPanel("选择熔炉。");
			Wnd_Arrow.Instance.ArrowThing(minemaker.ID, EFaceTo.Bottom, 0, -20);
			yield return SelectThing(minemaker);
			Wnd_Arrow.Instance.Hide();
			Wnd_GameMain.Instance.ShowTeachPanel("点击生产按钮。");
			yield return new WaitForSeconds(.3f);
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_thinginfo.m_cmdbnts.GetChildAt(0));
			yield return new WaitForSeconds(.3f);

			Wnd_GameMain.Instance.ShowTeachPanel("添加寒晶锭到队列中。");
			// This edits the item definition, not a copy, so entry 1 stays out of the cost list of
			// "Item_SilverBlock" for the rest of the tutorial; ThingMgr loads the definitions
			// afresh for each world.
			ThingMgr.Instance.GetDef(g_emThingType.Item, "Item_SilverBlock").Item.BeMade.CostItems
				.RemoveAt(1);

			// Locks onto the third entry of the produce list and then onto the frame's m_n5
			// element.
			yield return Wnd_TeachMash.LockObjectWait(Wnd_BuildingProduce.Instance.UIInfo.m_SelectList.GetChildAt(2));
			yield return Wnd_TeachMash.LockObjectWait(Wnd_BuildingProduce.Instance.UIInfo.m_frame.m_n5);
			Wnd_GameMain.Instance.ShowTeachPanel("等待生产完成。");

			ClearSelect();
			// Steps both machines once with 0 before zj is released to work.
			minemaker.DriveMachine.Step(0);
			minemaker.ProduceMachine.Step(0);
			zj.LockStep = false;
			MainManager.Instance.Play(1f, false);
			// One frame passes before zj's work settings change.
			yield return new WaitForEndOfFrame();
			zj.JobEngine.ChangeBehaviourEnable(g_emBehaviourWorkKind.Clean, false);
			zj.JobEngine.SetVipWork(g_emBehaviourWorkKind.Smithing);
			MapCamera.Instance.LockAtThing(zj);

			UILogicMode_Select.Instance.JustThing = -1;
			zj.JobEngine.InterruptJob();
			HideUI();
			GameMain.Instance.QuickWork = true;

			// Waits until the produce queue is empty, then drops 4 Item_SilverBlock at a fixed
			// grid key.
			yield return new WaitUntil(() => minemaker.ProduceMachine.GetTaskCount() == 0);
			World.Instance.map.DropItems("Item_SilverBlock", null, 4, 13773, true, false, 0f, -1f, false);

			Wnd_GameMain.Instance.HideTeachPanel();

			ShowUI();
			yield return Wnd_TalkPanel.ShowTalk("掌门", "很好，现在建造一个寒晶鼎来改变我闭关处的五行属性。", "Sound/Talk/16");

			//建筑和属性
			yield return Wnd_Teach.ShowTeach(0, "建筑是发展门派的核心内容。使用主材料的不同，建筑也会拥有不同的属性，并以此来影响周围的环境。\n例如：寒晶锭建造的建筑，会使周围的水属性增多。", "ui/Teach/teach8", "Sound/Help/9");
			yield return Wnd_Teach.ShowTeach(0, "五行是游戏世界的重要元素，五行生克影响游戏的方方面面。如[color=#ff0000]境界突破[/color]，[color=#ff0000]建筑风水[/color]，[color=#ff0000]法宝炼制[/color]等等。", "ui/Teach/teach9", "Sound/Help/10");
			yield return Wnd_Teach.ShowTeach(0, "以建筑风水为例：\n[color=#ff0000]火属性[/color]的建筑在[color=#ff0000]水属性[/color]的环境中，就会因[color=#ff0000]水克火[/color]的原因而风水不好。\n[color=#ff0000]火属性[/color]的建筑在[color=#ff0000]木属性[/color]的环境中，因[color=#ff0000]木生火[/color]之故，风水就会很棒。", "ui/Teach/teach9", "Sound/Help/11");
			yield return Wnd_Teach.ShowTeach(0, "再以境界突破为例：\n[color=#ff0000]木属性[/color]的功法在[color=#ff0000]金属性[/color]的环境中突破时，因[color=#ff0000]金克木[/color]的原因而倍加艰难。\n如果在[color=#ff0000]水属性[/color]的环境中突破，则会因[color=#ff0000]水生木[/color]之故，而提高突破成功率。", "ui/Teach/teach9", "Sound/Help/12");

			Wnd_GameMain.Instance.ShowTeachPanel("在掌门附近，发布一个寒晶鼎的建造命令。");
			MainManager.Instance.Pause();

			yield return MoveCamera(new Vector3(77, 100.2f, 0), 6f,1f,1f);
			Wnd_GameMain.Instance.UIInfo.m_buildbnt.visible = true;
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_buildbnt);
			// These clicks come in order after the build button: the fifth type tab, the eleventh
			// list entry and the second material.
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_MainList.m_ListType.GetChildAt(4));
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_MainList.m_List.GetChildAt(10));
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_MainList.m_StuffList.GetChildAt(1));

			Wnd_Arrow.Instance.ArrowThing(master.ID, EFaceTo.Bottom, 0, -100);
			// The mask and the wait both use grid 13005. The wait ends when any Building stands on
			// that grid, and that building becomes the cauldron.
			Wnd_TeachMash.Instance.LockRect(GridMgr.Inst.Grid2Postion(13005));
			yield return new WaitUntil(() => World.Instance.map.Things.GetThingAtGrid(13005, g_emThingType.Building) != null);

			var cauldron = World.Instance.map.Things.GetThingAtGrid(13005, g_emThingType.Building) as BuildingThing;

			cauldron.SetPriority(2);
			ClearSelect();
			Wnd_Arrow.Instance.Hide();
			Wnd_TeachMash.Instance.Hide();
			Wnd_GameMain.Instance.HideTeachPanel();

			yield return Wnd_TalkPanel.ShowTalk("弟子", "是！弟子马上开始进行寒晶鼎的建造。", "Sound/Talk/17");

			yield return Wnd_Teach.ShowTeach(0, "工作计划是外门的核心策略模块，规定了外门弟子的工作优先级和重心。\n工作优先级越往右越低，可以进行高优先级工作时不会进行低优先级工作。\n[color=#9e6404][特别优先]可以将一个工作优先级提高到所有工作之上[/color]。", "ui/Teach/teach6", "Sound/Help/13");
			Wnd_GameMain.Instance.ShowTeachPanel("在工作计划面板中，为角色勾选[筑工]。");

			// Every PNpcs entry except Zhujue is released and has its body data killed, leaving zj
			// as the only PNpcs entry untouched.
			foreach (int id in PNpcs)
			{
				if (id != Zhujue)
				{
					var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
					npc.LockStep = false;
					npc.PropertyMgr.BodyData.Kill();
				}
			}

			Wnd_GameMain.Instance.UIInfo.m_MainMenu.visible = true;
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_MainMenu.GetChildAt(0));
			Wnd_NpcWork.Instance.ShowOrUpdate();
			// Casts the tenth row of m_n15 to UI_NpcWorkCheckList and waits on its fifth check
			// box. A row of another type makes the cast null, and the access then throws.
			yield return Wnd_TeachMash.LockObjectWait((Wnd_NpcWork.Instance.UIInfo.m_n15.GetChildAt(9) as UI_NpcWorkCheckList).m_n13.GetChildAt(4));
			yield return Wnd_TeachMash.LockObjectWait(Wnd_NpcWork.Instance.UIInfo.m_frame.m_n5);

			HideUI();

			Wnd_GameMain.Instance.ShowTeachPanel("等待建造完成。");

			zj.JobEngine.SetVipWork(g_emBehaviourWorkKind.Build);
			zj.JobEngine.InterruptJob();
			MainManager.Instance.Play();
			MapCamera.Instance.LockAtThing(zj);

			UILogicMode_Select.Instance.JustThing = -1;

			// Building counts as done when the cauldron's state reaches Working.
			yield return new WaitUntil(() => cauldron.BuildingState == g_emBuildingState.Working);
			yield return new WaitForSeconds(.3f);

			Wnd_GameMain.Instance.HideTeachPanel();

			zj.LockStep = true;

			MapCamera.Instance.LockAtThing(master);
			UILogicMode_Select.Instance.JustThing = -1;
			ShowUI();

			yield return Wnd_TalkPanel.ShowTalk("掌门", "做的很好，天时地利皆备，我要开始突破了。你速去激活护山大阵以拖延时间。", "Sound/Talk/18");
			yield return Wnd_TalkPanel.ShowTalk("弟子", "弟子遵命！", "Sound/Talk/19");
			HideUI();

			// Subtracting LingV first brings Ling to zero, so AddLing(500) starts from a known
			// base. For example, LingV 320 gives -320 and then +500.
			master.AddLing(-master.LingV);
			master.AddLing(500);
			// Starts JobBrokenNeck from a new BrokenNeck command and lets the master step for 0.5
			// s. The master is then held until the formation is open.
			var command = master.AddCommand("BrokenNeck", master.Key, null);
			var job = JobMgr.Instance.CreateJob("JobBrokenNeck", command);
			master.JobEngine.BeginJobImmediately(job);
			master.LockStep = false;
			yield return new WaitForSeconds(0.5f);
			master.LockStep = true;

			yield return MoveCamera(new Vector3(54.6f, 80.7f, 0f), 7f, 2f, 2f);

			// OpenCMD is followed further down by a wait until the helper's State is Open.
			var helper = building.Helper as BuildingHelperZhen;
			helper.OpenCMD();

			// zj is moved to a fixed grid key, given no VIP work and has its job interrupted.
			zj.SetPostion(11830, false, true);
			zj.JobEngine.SetVipWork(g_emBehaviourWorkKind.None);
			zj.LockStep = false;
			zj.JobEngine.InterruptJob();

			yield return new WaitUntil(() => helper.State == BuildingHelperZhen.ZhenState.Open);
			yield return MoveCamera(new Vector3(79.67f, 64.52f, 0), 20, 4, 4);
			yield return new WaitForSeconds(2f);

			yield return MoveCamera(new Vector3(77, 100.2f, 0), 6f,1f,1f);

			master.LockStep = false;
			MapCamera.Instance.LockAtThing(master);
			// The shake is started but not awaited, so it runs while the coroutine waits for
			// GoldLevel to rise.
			MapCamera.Instance.MainCamera.DOShakePosition(4.5f, .05f, 20, 90, false);

			yield return new WaitUntil(() => master.PropertyMgr.Practice.GoldLevel > 0);
			yield return new WaitForSeconds(2f);
			ShowUI();
			master.AddLing(master.MaxLing);
			yield return Wnd_TalkPanel.ShowTalk("掌门", "你等贼人，竟然趁老夫闭关犯我太一门，如今我金丹已成，尔等受死吧！", "Sound/Talk/20");
			HideUI();
			foreach (int id in DNpcs)
			{
				var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
				npc.LockStep = false;
			}

			foreach (int id in ENpcs)
			{
				var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
				npc.LockStep = false;
			}


			MapCamera.Instance.LockAtThing(master);
			// The master targets ENpcs[0], gains DamageSkill_Teach and casts it at the same npc
			// one second later.
			master.FightWith(ThingMgr.Instance.FindThingByID(ENpcs[0]) as Npc);
			master.FightBody.AddSkill("DamageSkill_Teach");
			yield return new WaitForSeconds(1f);
			master.FightBody.CastSkill("DamageSkill_Teach", ThingMgr.Instance.FindThingByID(ENpcs[0]));
			yield return new WaitForSeconds(2f);
			ShowUI();
			yield return Wnd_TalkPanel.ShowTalk("掌门", "接招，看我太虚神剑！！", "Sound/Talk/21");
			HideUI();
			yield return new WaitForSeconds(0.7f);
			yield return MoveCamera(new Vector3(118.7f, 60.15f, 0), 11f, 3.3f, 3.3f);
			// After the camera pans, every ENpcs body is killed directly.
			foreach (int id in ENpcs)
			{
				var npc = ThingMgr.Instance.FindThingByID(id) as Npc;
				npc.PropertyMgr.BodyData.Kill();
			}

			yield return new WaitForSeconds(2f);
			// The master is moved to a fixed grid key, enters flying and plays Run. The game is
			// then paused with true before the last camera move.
			master.SetPostion(10964, false, true);
			master.EnterFlying();
			master.PlayAnimation("Run", true);
			MainManager.Instance.Pause(true);
			yield return MoveCamera(new Vector3(84.99f, 84.589f, 0f), 6f, 1f, 1f);


			ShowUI();
			yield return Wnd_TalkPanel.ShowTalk("掌门", "本座已成上品金丹，我太一门今日便以妖人之血，立威天下！诸弟子听令，速速跟随本座追杀敌人，除恶务尽！", "Sound/Talk/22");
			yield return Wnd_TalkPanel.ShowTalk("众门人", "弟子领命！", "Sound/Talk/23");
			yield return new WaitForSeconds(2f);
			yield return Wnd_Teach.ShowTeach(0, "恭喜您完成《了不起的修仙模拟器》新手教学！\n时长问题无法为您展示游戏大部分内容，这个世界留待您自己去探索了。\n游戏中您可以随时通过快捷键[color=#ff0000]F1[/color]或右下角的帮助按钮打开帮助功能，祝您游戏愉快！", "ui/Teach/teach7", "Sound/Help/14");

			GameWatch.Instance.ChangeMusicVolume(0.5f);
			// Sets the music volume and returns to the menu, which ends the sequence.
			GameWatch.Instance.Back2Menu();
		}

		/// <summary>
		/// Clears the selection in both the main window and the select mode, then switches UI logic
		/// back to Select mode.
		/// </summary>
		private void ClearSelect()
		{
			Wnd_GameMain.Instance.CancelSelect();
			UILogicMode_Select.Instance.ClearSelect();
			UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Select);
		}

		/// <summary>
		/// Only the first nested call hides the UI and takes an input lock; deeper calls just raise
		/// the count. Example: HideUI, HideUI, ShowUI leaves the count at 1 and the UI still
		/// hidden.
		/// </summary>
		private void HideUI()
		{
			this.HideUICount++;
			if (this.HideUICount == 1)
			{
				UILogicMgr.Instance.HideOrShowUI(false);
				LockInput();
			}
		}

		/// <summary>
		/// Lowers the count; at zero or below it clamps to 0, shows the UI and calls UnLockInput.
		/// An extra ShowUI at count 0 still does both, so it releases a lock taken by a direct
		/// LockInput call if LockCount is above zero.
		/// </summary>
		private void ShowUI()
		{
			this.HideUICount--;
			if (this.HideUICount <= 0)
			{
				this.HideUICount = 0;
				UILogicMgr.Instance.HideOrShowUI(true);
				UnLockInput();
			}
		}

		/// <summary>
		/// Waits only for a click on the first command button.
		/// </summary>
		public IEnumerator DoTest2()
		{
			yield return Wnd_TeachMash.LockObjectWait(Wnd_GameMain.Instance.UIInfo.m_thinginfo.m_cmdbnts.GetChildAt(0));
		}

		/// <summary>
		/// Each call adds one to LockCount, and input stays locked until the same number of
		/// UnLockInput calls are made. Example: two locks and one unlock leave LockCount at 1 and
		/// IsLockInput true.
		/// </summary>
		public void LockInput()
		{
			KLog.Dbg("LockInput");
			this.IsLockInput = true;
			this.LockCount++;
		}

		/// <summary>
		/// Logs and lowers the count only when it is above zero. IsLockInput turns false when the
		/// count reaches zero.
		/// </summary>
		public void UnLockInput()
		{
			if (this.LockCount == 0)
				return;
			KLog.Dbg("UnLockInput");
			this.LockCount--;
			if (this.LockCount <= 0)
			{
				this.LockCount = 0;
				this.IsLockInput = false;
			}
		}

		/// <summary>
		/// Sets JustThing to the thing's ID, then waits until CurSelectThing on the select mode is
		/// that same thing. Callers later set JustThing back to -1.
		/// </summary>
		private IEnumerator SelectThing(Thing t)
		{
			UILogicMode_Select.Instance.JustThing = t.ID;
			yield return new WaitUntil(() => UILogicMode_Select.Instance.CurSelectThing == t);
		}
		/// <summary>
		/// Returns once the current UI logic mode is anything other than IndividualCommand. If that
		/// mode is not active when this is called, the wait ends at its first check.
		/// </summary>
		private IEnumerator CommandLeave()
		{
			yield return new WaitUntil(() =>
			{
				return UILogicMgr.Instance.GetCurMode().Mode != g_emUILogicMode.IndividualCommand;
			});
		}

		/// <summary>
		/// Releases any camera follow, clears JustThing during the move and hides the UI, then
		/// restores both once MapCamera's move ends. The saved JustThing is put back even when it
		/// was -1.
		/// </summary>
		private IEnumerator MoveCamera(int key,
			float size = 0, float moved = 0, float sized = 0)
		{
			MapCamera.Instance.LockAtThing(null);
			int t = UILogicMode_Select.Instance.JustThing;
			UILogicMode_Select.Instance.JustThing = -1;
			HideUI();
			yield return MapCamera.Instance.MoveCamera(key, size,moved,sized);
			ShowUI();
			UILogicMode_Select.Instance.JustThing = t;
		}

		/// <summary>
		/// Same as the key overload, but the camera moves to a world position.
		/// </summary>
		private IEnumerator MoveCamera(Vector3 pos,
			float size = 0, float moved = 0, float sized = 0)
		{
			MapCamera.Instance.LockAtThing(null);
			int t = UILogicMode_Select.Instance.JustThing;
			UILogicMode_Select.Instance.JustThing = -1;
			HideUI();
			yield return MapCamera.Instance.MoveCamera(pos, size,moved,sized);
			ShowUI();
			UILogicMode_Select.Instance.JustThing = t;
		}
		
		/// <summary>
		/// Holds one input lock for the whole of MapCamera's size change.
		/// </summary>
		private IEnumerator MoveCameraSize(float v)
		{
			LockInput();
			

			yield return MapCamera.Instance.MoveCameraSize(v);
			
			UnLockInput();
		}
	}
}
