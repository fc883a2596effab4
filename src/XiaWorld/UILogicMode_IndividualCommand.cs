/*
 * Runs the targeting mode in which the player picks a target for one unit's command, or for a
 * group of units when the command is a multi-attack. OnModeEnter reads the argument array into the
 * command type, the bound unit or unit list and per-type parameters, then pauses the game. Each
 * OnModeStep hit-tests the grid cell under the cursor by the kind GetThingType asks for and
 * validates it through CheckThing, which also writes the head message. It then draws guide lines
 * from each unit to the target, green when valid and red when not. On confirmation Apply2Thing
 * turns the target into a command, job, dialog or fight order, OnApplyFinish returns to Select
 * mode, and OnModeLeave clears the lines and resumes play.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using XiaWorld.BuildingProduce;
using XiaWorld.Fight;
using XiaWorld.UI.InGame;

namespace XiaWorld
{
	public class UILogicMode_IndividualCommand : UILogicMode_SelectThingsBase
	{
		/// <summary>
		/// One entry of the teach list built by TeachHim: id is the esoterica id handed to the
		/// TeachHim command, and enable is false when the pupil lacks the experience, which greys
		/// the entry out and sorts it to the end.
		/// </summary>
		private struct Teachdata
		{
			public string name;

			public string tip;

			public string id;

			public string icon;

			public bool enable;
		}

		/// <summary>
		/// Unit that receives the command in every type except MulAttack, where it is set to null
		/// and the list in things is used instead.
		/// </summary>
		private Thing BindThing;

		private List<Thing> things;

		private g_emIndividualCommandType Type;

		/// <summary>
		/// String argument taken from objs[2]: the skill id for CastSkill, the formula id for
		/// RefiningDan, and for types from RobBodyLow up to Max the command name passed to
		/// AddCommand. It is not cleared on entry, so types that don't set it keep the last value.
		/// </summary>
		private string szParam;

		/// <summary>
		/// Integer from objs[2] for RefiningFabao, used to pick the item label passed with the
		/// RefiningFabao command.
		/// </summary>
		private int param1;

		private bool oldplay;

		/// <summary>
		/// Special flag from objs[3]; when it is not None, the Npc-group and DieStay checks reject
		/// a target that already carries it, so it can't be picked twice.
		/// </summary>
		private g_emNpcSpecailFlag flag;

		/// <summary>
		/// Name stored into WorkParam3 of most created commands; only set when objs has more than
		/// three entries, and not reset on entry.
		/// </summary>
		private string magicname;

		/// <summary>
		/// Highlight marker placed on a valid target; created lazily on the first step from the
		/// "SelectObj" resource and reused for later entries.
		/// </summary>
		private GameObject SelectObj;

		public UILogicMode_IndividualCommand()
		{
			base.Mode = g_emUILogicMode.IndividualCommand;
		}

		/// <summary>
		/// Argument layout: objs[0] is the unit (a List of Thing for MulAttack), objs[1] the
		/// command type, objs[2] the per-type parameter, and objs[3] and objs[4] the flag and magic
		/// name for types in the RobBodyLow..Max range.
		/// </summary>
		public override void OnModeEnter(params object[] objs)
		{
			base.OnModeEnter(objs);
			base.SelectThing = true;
			// Only flag is reset here; magicname and szParam keep their old values unless this
			// entry supplies new ones.
			flag = g_emNpcSpecailFlag.None;
			base.CanDrag = false;
			base.CheckFog = true;
			base.CheckMapVaild = true;
			Type = (g_emIndividualCommandType)objs[1];
			if (things != null)
			{
				for (int i = 0; i < things.Count; i++)
				{
					MapRender.Instance.LineView.SetLine(999 + i);
				}
			}
			else
			{
				MapRender.Instance.LineView.SetLine(999);
			}
			if (Type == g_emIndividualCommandType.MulAttack)
			{
				things = (List<Thing>)objs[0];
				BindThing = null;
			}
			else
			{
				things = null;
				BindThing = (Thing)objs[0];
			}
			if (Type == g_emIndividualCommandType.CastSkill)
			{
				base.CheckFog = false;
				szParam = (string)objs[2];
			}
			if (Type == g_emIndividualCommandType.RefiningDan)
			{
				szParam = (string)objs[2];
			}
			// Range test on the enum values, so every type declared between RobBodyLow and Max
			// takes a string command name, and an optional flag and magic name when more than
			// three arguments are given.
			if (Type >= g_emIndividualCommandType.RobBodyLow && Type < g_emIndividualCommandType.Max)
			{
				szParam = (string)objs[2];
				if (objs.Length > 3)
				{
					flag = (g_emNpcSpecailFlag)objs[3];
					magicname = (string)objs[4];
				}
			}
			if (Type == g_emIndividualCommandType.RefiningFabao)
			{
				param1 = (int)objs[2];
			}
			// These types target a location rather than a thing, so thing selection is switched
			// off in the base mode.
			if (Type == g_emIndividualCommandType.BrokenNeck || Type == g_emIndividualCommandType.BrokenGodNeck || Type == g_emIndividualCommandType.AbsorbLing || Type == g_emIndividualCommandType.MoveNpc || Type == g_emIndividualCommandType.AbsorbLing)
			{
				base.SelectThing = false;
			}
			// Attacks may target units outside the valid map area or in darkness, so both checks
			// are relaxed.
			if (Type == g_emIndividualCommandType.Attack || Type == g_emIndividualCommandType.MulAttack)
			{
				base.CheckMapVaild = false;
				base.CheckFog = false;
			}
			// The game stays paused while choosing; OnModeLeave resumes it with Play(0f), so every
			// entry must be matched by a leave.
			MainManager.Instance.Pause();
			EventMgr.Instance.EventTrigger(g_emEvent.IndividualEnter, null, Type);
			ShowHeadMsg();
		}

		private void ShowHeadMsg()
		{
			// Default prompt used for any type that has no case in the switch below.
			string msg = "选择一个目标";
			switch (Type)
			{
			case g_emIndividualCommandType.CloseDoor:
				msg = "请选择一个合适的入定地点";
				break;
			case g_emIndividualCommandType.NormalNpc:
			case g_emIndividualCommandType.RobBodyLow:
			case g_emIndividualCommandType.RobBodyHigh:
				msg = "请选择一个无修为的角色";
				break;
			case g_emIndividualCommandType.AbsorbLing:
				msg = "请选择一个合适的吸灵地点";
				break;
			case g_emIndividualCommandType.AbsorbLing_Live:
				msg = "请选择一个无修为的生物";
				break;
			case g_emIndividualCommandType.DieStay:
				msg = "请选择一个弥留的角色";
				break;
			case g_emIndividualCommandType.AbsorbLing_Body:
			case g_emIndividualCommandType.MakePuppet:
				msg = "请选择一具死去的身体";
				break;
			case g_emIndividualCommandType.SoulCrystalYouPowerUp:
				msg = "请选择一个可以幽淬的物品";
				break;
			case g_emIndividualCommandType.SoulCrystalLingPowerUp:
				msg = "请选择一个可以灵淬的物品";
				break;
			case g_emIndividualCommandType.AbsorbLing_Thing:
				msg = "请选择一个物体(植物、矿物、建筑)";
				break;
			case g_emIndividualCommandType.BuildPuppet:
				msg = "请选择一个可以赋灵的物品";
				break;
			case g_emIndividualCommandType.AbsorbLing_Item:
				msg = "请选择一个物品";
				break;
			case g_emIndividualCommandType.RebornSelf:
				msg = "请选择一个玄牝珠";
				break;
			case g_emIndividualCommandType.Plant:
				msg = "请选择一株植物";
				break;
			case g_emIndividualCommandType.NormalNpcRace:
				msg = "请选择一个无修为的同种族角色";
				break;
			case g_emIndividualCommandType.NormalRaceSexNpc:
				msg = "请选择一个无修为的异性同种族角色";
				break;
			case g_emIndividualCommandType.NpcWithSelf:
			case g_emIndividualCommandType.Npc:
				msg = "请选择一个角色";
				break;
			case g_emIndividualCommandType.MakeSoulCrystal:
				msg = "请选择一个无修为或者弥留中的角色";
				break;
			case g_emIndividualCommandType.BrokenNeck:
				msg = "请选择一个合适的突破地点";
				break;
			case g_emIndividualCommandType.BrokenGodNeck:
				msg = "请选择一个合适的飞升地点";
				break;
			case g_emIndividualCommandType.EatItem:
				msg = "请选择要吃掉的道具";
				break;
			case g_emIndividualCommandType.EquipItem:
				msg = "请选择要穿上的装备";
				break;
			case g_emIndividualCommandType.RefiningFabao:
				msg = "请选择要炼制的道具";
				break;
			case g_emIndividualCommandType.ItemShelf:
				msg = "请选择一个道具";
				break;
			case g_emIndividualCommandType.ItemShelfFabo:
				msg = "请选择一个法宝";
				break;
			case g_emIndividualCommandType.PaintCharm:
				msg = "请选择一张符纸";
				break;
			case g_emIndividualCommandType.Attack:
			case g_emIndividualCommandType.MulAttack:
				msg = "请选择一个要攻击角色";
				break;
			case g_emIndividualCommandType.Teach:
				msg = "请选择一个要传授的徒弟";
				break;
			case g_emIndividualCommandType.CastSkill:
				msg = "请选择一个释放的目标";
				break;
			case g_emIndividualCommandType.Bury:
				msg = "请选择一个空的墓地";
				break;
			case g_emIndividualCommandType.RefiningDan:
				msg = "请选择一个空闲的丹炉";
				break;
			case g_emIndividualCommandType.MoveNpc:
				msg = "请选择合适的摆放地点";
				break;
			}
			Wnd_GameMain.Instance.BeginHeadMsg(msg);
		}

		/// <summary>
		/// Wraps a non-empty message in a red font tag when error is true; passing null clears the
		/// head message, which OnModeStep does at the start of each step before CheckThing writes
		/// its verdict.
		/// </summary>
		private void SetHeadMsg(string msg, bool error = true)
		{
			if (error && !string.IsNullOrEmpty(msg))
			{
				msg = "<font color=#FF0000>" + msg + "</font>";
			}
			Wnd_GameMain.Instance.ChangeHeadMsg(msg);
		}

		/// <summary>
		/// Called with key as the grid cell under the cursor; resets the marker, resolves a target
		/// of the kind GetThingType returns, validates it, and leaves the lines linked and coloured
		/// to match the result.
		/// </summary>
		public override void OnModeStep(int key, float dt)
		{
			// Line starts are re-anchored each step so they follow units that move while the mode
			// is active.
			if (things != null)
			{
				for (int i = 0; i < things.Count; i++)
				{
					MapRender.Instance.LineView.SetLineBegin(999 + i, things[i]);
				}
			}
			else
			{
				MapRender.Instance.LineView.SetLineBegin(999, BindThing);
			}
			// The marker is hidden first and only shown again once a target passes the link test
			// below.
			if (SelectObj == null)
			{
				SelectObj = (UnityEngine.Object.Instantiate(Resources.Load("SelectObj")) as GameObject);
			}
			SelectObj.SetActive(value: false);
			bool valid = false;
			g_emThingType tT = GetThingType();
			Thing thing = null;
			SetHeadMsg(null);
			// When CheckFog is on, a cell in darkness yields no target at all, so valid stays
			// false.
			if (!base.CheckFog || !World.Instance.map.IsInDark(key))
			{
				if (tT == g_emThingType.Npc)
				{
					// Npcs are picked by a physics overlap at the mouse position instead of by
					// grid cell, and only when the hit Npc's def has SelectAble above zero.
					Collider2D col = Physics2D.OverlapPoint(UI_WorldLayer.Instance.MousePostion, 1024);
					if (col != null)
					{
						Npc npc = col.GetComponentInParent<NpcView>().npc;
						if (npc.def.SelectAble > 0)
						{
							thing = npc;
							valid = CheckThing(key, thing);
						}
					}
				}
				else if (GridMgr.Inst.KeyVaild(key))
				{
					thing = World.Instance.map.Things.GetThingAtGrid(key, tT);
					valid = CheckThing(key, thing);
				}
			}
			// Items and Npcs get the line snapped onto them even when invalid, so the player sees
			// which thing was hit while the red colour shows the rejection; other kinds snap only
			// when valid.
			if ((valid || tT == g_emThingType.Item || tT == g_emThingType.Npc) && thing != null && !thing.IsHide)
			{
				if (things != null)
				{
					for (int j = 0; j < things.Count; j++)
					{
						MapRender.Instance.LineView.LinkTarget(thing, 999 + j);
					}
				}
				else
				{
					MapRender.Instance.LineView.LinkTarget(thing, 999);
				}
				SelectObj.transform.position = thing.Pos;
				SelectObj.SetActive(value: true);
			}
			else
			{
				if (things != null)
				{
					for (int k = 0; k < things.Count; k++)
					{
						MapRender.Instance.LineView.LinkTarget(UI_WorldLayer.Instance.MousePostion, 999 + k);
					}
				}
				else
				{
					MapRender.Instance.LineView.LinkTarget(UI_WorldLayer.Instance.MousePostion, 999);
				}
				// With no thing resolved, a type that needs a thing is always invalid;
				// point-targeted types (None) keep the result CheckThing gave for the bare cell.
				if (tT != g_emThingType.None)
				{
					valid = false;
				}
			}
			if (things != null)
			{
				for (int l = 0; l < things.Count; l++)
				{
					MapRender.Instance.LineView.SetColor(valid ? Color.green : Color.red, 999 + l);
				}
			}
			else
			{
				MapRender.Instance.LineView.SetColor(valid ? Color.green : Color.red, 999);
			}
			// Listeners get the type, the cell and the validity each step, so UI outside this
			// class can react to the hover state.
			EventMgr.Instance.EventTrigger(g_emEvent.IndividualUpdate, null, Type, key, valid);
		}

		/// <summary>
		/// Mirrors OnModeEnter: clears the guide lines, hides the marker, resumes play, fires
		/// IndividualLeave and ends the head message before base cleanup.
		/// </summary>
		public override void OnModeLeave()
		{
			if (things != null)
			{
				for (int i = 0; i < things.Count; i++)
				{
					MapRender.Instance.LineView.SetLine(999 + i);
				}
			}
			else
			{
				MapRender.Instance.LineView.SetLine(999);
			}
			if (SelectObj != null)
			{
				SelectObj.SetActive(value: false);
			}
			MainManager.Instance.Play(0f);
			EventMgr.Instance.EventTrigger(g_emEvent.IndividualLeave, null, Type);
			Wnd_GameMain.Instance.EndHeadMsg();
			base.OnModeLeave();
		}

		/// <summary>
		/// Applies the confirmed target; key is the chosen cell and t the thing found there, which
		/// can be null for location types. Most cases remove any existing command of the same name
		/// before adding the new one, so a unit holds at most one pending order of each kind.
		/// </summary>
		protected override void Apply2Thing(int key, Thing t)
		{
			switch (Type)
			{
			default:
				switch (Type)
				{
				case g_emIndividualCommandType.EatItem:
				{
					BindThing.RemoveCommand("EatItem", fail: false);
					BindThing.AddCommand("EatItem", t);
					break;
				}
				case g_emIndividualCommandType.EquipItem:
				{
					BindThing.RemoveCommand("EquipItem", fail: false);
					BindThing.AddCommand("EquipItem", t);
					break;
				}
				// A target that can act, or is a Demon, gets a direct fight with AutoNext on;
				// otherwise a disciple whose job can be interrupted fights with AutoNext off; any
				// other attacker gets a JobKill job instead.
				case g_emIndividualCommandType.Attack:
				{
					Npc npc = BindThing as Npc;
					Npc target = t as Npc;
					if (target.CanDoAction || target.HealthState == g_emNpcHealthState.Demon)
					{
						npc.FightBody.RunAway = 0f;
						npc.FightWith(t);
						npc.FightBody.AutoNext = true;
					}
					else if (npc.IsDisciple && npc.JobEngine.CanInterruptJob())
					{
						npc.FightBody.RunAway = 0f;
						npc.FightWith(t);
						npc.FightBody.AutoNext = false;
					}
					else
					{
						npc.JobEngine.BeginJob(JobMgr.Instance.CreateJob("JobKill", null, t));
					}
					break;
				}
				case g_emIndividualCommandType.Teach:
				{
					TeachHim(BindThing as Npc, t as Npc);
					break;
				}
				// The skill's selection helper decides the argument: Thing-target skills are cast
				// on t, while Point and Area skills are cast on the cell key with no thing.
				case g_emIndividualCommandType.CastSkill:
				{
					FightSkillDef skillDef = FightMgr.Instance.GetSkillDef(szParam);
					FightDefine.SelectHelper selectHelper = FightDefine.SelectHelpers[skillDef.SelectType];
					Npc caster = BindThing as Npc;
					if (selectHelper.Type == g_emFightSkillTargetType.Thing)
					{
						caster.CastSkill(szParam, t);
					}
					if (selectHelper.Type == g_emFightSkillTargetType.Point || selectHelper.Type == g_emFightSkillTargetType.Area)
					{
						caster.CastSkill(szParam, null, key);
					}
					break;
				}
				// Builds one produce entry from the formula (item def, name, count), records the
				// bound unit as maker and the formula id as parameter, and queues it on the
				// furnace; CheckThing only allows furnaces whose produce list is empty.
				case g_emIndividualCommandType.RefiningDan:
				{
					DanFormulaDef danFormulaDef = PracticeMgr.Instance.GetDanFormulaDef(szParam);
					BuildingProduceData dat = new BuildingProduceData();
					dat.thingDef = ThingMgr.Instance.GetDef(g_emThingType.Item, danFormulaDef.ItemName);
					dat.name = dat.thingDef.ThingName;
					dat.Count = danFormulaDef.Count;
					dat.Maker = BindThing.ID;
					dat.Param = szParam;
					(t as BuildingThing).ProduceMachine.AddProduce(dat);
					break;
				}
				case g_emIndividualCommandType.RefiningFabao:
				{
					BindThing.RemoveCommand("RefiningFabao", fail: false);
					// The label is derived by adding param1 to the fixed base in the cast, so
					// param1 must stay within the labels that follow that base.
					BindThing.AddCommand("RefiningFabao", (g_emItemLable)(14 + param1), t);
					break;
				}
				case g_emIndividualCommandType.PaintCharm:
				{
					// Opens the painter window; the callback treats an empty name together with p
					// equal to zero as a cancel and does nothing.
					Wnd_FuPatinter.Show(delegate(string name, float p, Texture2D tex, bool notemp)
					{
						if (!string.IsNullOrEmpty(name) || p != 0f)
						{
							// The new spell item goes into the painter's bag and its id is
							// attached to the PaintCharm command together with the paper t; the
							// value is saved by name only when a name was given.
							ItemThing itemThing = PracticeMgr.Instance.RandomSpellItem(t.def.Name, name, p, -1f, -1, notemp, t.Rate);
							Npc painter = BindThing as Npc;
							painter.Bag.AddItem(itemThing);
							itemThing.Author = painter.GetName();
							painter.RemoveCommand("PaintCharm", fail: false);
							painter.AddCommand("PaintCharm", t, itemThing.ID);
							if (!string.IsNullOrEmpty(name))
							{
								World.Instance.SaveFuValue(name, p);
							}
							GameWatch.Instance.BuryingPoint(BuryingPointType.CharmFu, new Dictionary<string, object>
							{
								{
									"Name",
									name
								},
								{
									"Value",
									itemThing.GetQuality()
								}
							});
						}
					}, BindThing as Npc);
					break;
				}
				case g_emIndividualCommandType.Bury:
				{
					BindThing.RemoveCommand("BuryMe", fail: false);
					BindThing.AddCommand("BuryMe", t);
					break;
				}
				// Asks for confirmation first; on "1" the unit's magic ability is checked again
				// because time may have passed, the building at the cell (possibly null) is
				// attached, and the job starts immediately instead of being queued.
				// IndividualApply is fired in the callback whether or not the job started.
				case g_emIndividualCommandType.BrokenNeck:
					Wnd_Message.Show("这将会打断当前工作，确认立即进行突破吗？", 2, delegate(string rs)
					{
						if (rs == "1")
						{
							if ((BindThing as Npc).CanDoMagic())
							{
								Thing building = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building);
								BindThing.RemoveCommand("BrokenNeck", fail: false);
								Command command = BindThing.AddCommand("BrokenNeck", key, building);
								JobBase job = JobMgr.Instance.CreateJob("JobBrokenNeck", command);
								(BindThing as Npc).JobEngine.BeginJobImmediately(job);
							}
							EventMgr.Instance.EventTrigger(g_emEvent.IndividualApply, null, Type);
						}
					}, true, "瓶颈突破");
					break;
				// Same flow as BrokenNeck, using the same command and job names, but the job is
				// created with an extra true argument.
				case g_emIndividualCommandType.BrokenGodNeck:
					Wnd_Message.Show("这将会打断当前工作，确认立即进行突破吗？", 2, delegate(string rs)
					{
						if (rs == "1")
						{
							if ((BindThing as Npc).CanDoMagic())
							{
								Thing building = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building);
								BindThing.RemoveCommand("BrokenNeck", fail: false);
								Command command = BindThing.AddCommand("BrokenNeck", key, building);
								JobBase job = JobMgr.Instance.CreateJob("JobBrokenNeck", command, true);
								(BindThing as Npc).JobEngine.BeginJobImmediately(job);
							}
							EventMgr.Instance.EventTrigger(g_emEvent.IndividualApply, null, Type);
						}
					}, true, "瓶颈突破");
					break;
				}
				break;
			case g_emIndividualCommandType.AbsorbLing:
			{
				// The building at the cell may be null; the command is added either way, carrying
				// the cell and whatever building stands there.
				Thing building = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building);
				BindThing.RemoveCommand("AbsorbLing", fail: false);
				BindThing.AddCommand("AbsorbLing", key, building).WorkParam3 = magicname;
				break;
			}
			case g_emIndividualCommandType.CloseDoor:
			{
				Thing thing = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building);
				CloseDoor(BindThing as Npc, thing as BuildingThing, key);
				break;
			}
			case g_emIndividualCommandType.AbsorbLing_Live:
			{
				BindThing.RemoveCommand("AbsorbLing_Live", fail: false);
				BindThing.AddCommand("AbsorbLing_Live", t).WorkParam3 = magicname;
				break;
			}
			case g_emIndividualCommandType.AbsorbLing_Body:
			{
				BindThing.RemoveCommand("AbsorbLing_Body", fail: false);
				BindThing.AddCommand("AbsorbLing_Body", t).WorkParam3 = magicname;
				break;
			}
			case g_emIndividualCommandType.AbsorbLing_Thing:
			{
				// A building at the cell takes priority; a plant is used only when no building is
				// there, and nothing is queued when neither exists.
				Thing thing = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building) ?? BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Plant);
				if (thing != null)
				{
					BindThing.RemoveCommand("AbsorbLing_Thing", fail: false);
					BindThing.AddCommand("AbsorbLing_Thing", thing).WorkParam3 = magicname;
				}
				break;
			}
			case g_emIndividualCommandType.AbsorbLing_Item:
			{
				BindThing.RemoveCommand("AbsorbLing_Item", fail: false);
				BindThing.AddCommand("AbsorbLing_Item", t).WorkParam3 = magicname;
				break;
			}
			case g_emIndividualCommandType.RebornSelf:
			{
				BindThing.RemoveCommand("RebornSelf", fail: false);
				BindThing.AddCommand("RebornSelf", t).WorkParam3 = magicname;
				break;
			}
			case g_emIndividualCommandType.SoulCrystalYouPowerUp:
			{
				// Looks up one soul crystal on the map; when found it is locked to the new command
				// and its id stored in WorkParam2 so it is reserved for this job. With no crystal
				// found, no command is created.
				ItemThing crystal = World.Instance.map.Things.FindItem(null, 9999, "Item_SoulCrystalYou", 0, false, null, 0, 9999, null, false);
				if (crystal != null)
				{
					BindThing.RemoveCommand(szParam, fail: false);
					Command command = BindThing.AddCommand(szParam, t);
					crystal.Lock.Lock(command);
					command.WorkParam2 = crystal.ID;
					command.WorkParam3 = magicname;
				}
				break;
			}
			case g_emIndividualCommandType.SoulCrystalLingPowerUp:
			{
				ItemThing crystal = World.Instance.map.Things.FindItem(null, 9999, "Item_SoulCrystalLing", 0, false, null, 0, 9999, null, false);
				if (crystal != null)
				{
					BindThing.RemoveCommand(szParam, fail: false);
					Command command = BindThing.AddCommand(szParam, t);
					crystal.Lock.Lock(command);
					command.WorkParam2 = crystal.ID;
					command.WorkParam3 = magicname;
				}
				break;
			}
			// Plain single-target types: szParam names the command, and the target thing is its
			// argument.
			case g_emIndividualCommandType.NpcWithSelf:
			case g_emIndividualCommandType.Npc:
			case g_emIndividualCommandType.NormalNpc:
			case g_emIndividualCommandType.NormalNpcRace:
			case g_emIndividualCommandType.NormalRaceSexNpc:
			case g_emIndividualCommandType.Plant:
			case g_emIndividualCommandType.DieStay:
			{
				BindThing.RemoveCommand(szParam, fail: false);
				BindThing.AddCommand(szParam, t).WorkParam3 = magicname;
				break;
			}
			case g_emIndividualCommandType.BuildPuppet:
			case g_emIndividualCommandType.MakePuppet:
			{
				// A positive id means the unit already has a bound puppet; a living one triggers a
				// confirmation before it is replaced, while a missing or dead one is replaced
				// straight away.
				int puppetId = (BindThing as Npc).CheckSpecialFlag(g_emNpcSpecailFlag.NpcBindPuppet);
				if (puppetId > 0)
				{
					Npc puppet = ThingMgr.Instance.FindThingByID(puppetId) as Npc;
					if (puppet != null && !puppet.IsDeath)
					{
						Wnd_Message.Show("旧的傀儡将会被替换掉，确定要继续吗？", 2, delegate(string rs)
						{
							if (rs == "1")
							{
								BindThing.RemoveCommand(szParam, fail: false);
								BindThing.AddCommand(szParam, t).WorkParam3 = magicname;
							}
						});
						// Breaks out of the case before the direct replacement below, so the
						// command is only added if the dialog confirms.
						break;
					}
					BindThing.RemoveCommand(szParam, fail: false);
					BindThing.AddCommand(szParam, t).WorkParam3 = magicname;
				}
				else
				{
					BindThing.RemoveCommand(szParam, fail: false);
					BindThing.AddCommand(szParam, t).WorkParam3 = magicname;
				}
				break;
			}
			case g_emIndividualCommandType.MakeSoulCrystal:
			{
				// Confirmation is required because the target dies; on "1" the command is added
				// only if the caster is still alive at that moment.
				Wnd_Message.Show($"确定要对{t.GetName()}施展吗？这将会导致死亡。", 2, delegate(string rs)
				{
					if (rs == "1")
					{
						Npc caster = BindThing as Npc;
						if (!caster.IsDeath)
						{
							caster.RemoveCommand(szParam, fail: false);
							caster.AddCommand(szParam, t).WorkParam3 = magicname;
						}
					}
				}, true, "凝珀之术");
				break;
			}
			case g_emIndividualCommandType.RobBodyLow:
			case g_emIndividualCommandType.RobBodyHigh:
			{
				// The prompt gains an extra note when the target's race type is not Wisdom;
				// otherwise the interpolated part is empty.
				Wnd_Message.Show($"确定要夺舍{t.GetName()}吗？{((t as Npc).Race.RaceType == g_emNpcRaceType.Wisdom ? string.Empty : "\n(注意：妖修尚未开放，夺舍后果自负)")}", 2, delegate(string rs)
				{
					if (rs == "1")
					{
						Npc caster = BindThing as Npc;
						if (!caster.IsDeath)
						{
							// A living caster gets a RobBodyLow or RobBodyHigh command carrying
							// the target's id, chosen by the type; a dead caster instead plays a
							// fly-line effect from its position to the target and performs the
							// swap at once, passing 1 for RobBodyHigh and 0 for RobBodyLow.
							caster.RemoveCommand((Type != g_emIndividualCommandType.RobBodyLow) ? "RobBodyHigh" : "RobBodyLow", fail: false);
							caster.AddCommand((Type != g_emIndividualCommandType.RobBodyLow) ? "RobBodyHigh" : "RobBodyLow", t.ID).WorkParam3 = magicname;
							return;
						}
						GameObject flyobj = UnityEngine.Object.Instantiate(Resources.Load("Effect/System/FlyLine")) as GameObject;
						FlyLineRender flyLine = flyobj.GetComponent<FlyLineRender>();
						flyLine.Begin(caster.Pos, t.Pos, 0.3f, null);
						JobRobBody.RobBody(caster, t as Npc, (Type == g_emIndividualCommandType.RobBodyHigh) ? 1 : 0);
					}
				}, true, "夺舍");
				break;
			}
			case g_emIndividualCommandType.MoveNpc:
				BindThing.RemoveCommand("MoveNpc", fail: false);
				BindThing.AddCommand("MoveNpc", key);
				break;
			case g_emIndividualCommandType.ItemShelf:
			case g_emIndividualCommandType.ItemShelfFabo:
				// Queues a carry request for one unit of the picked item into the bound unit's
				// bag, tagged "PutCarry".
				BindThing.Bag.AddBegItem(t as ItemThing, 1, "PutCarry");
				break;
			// Each listed member takes the same target; the rules match Attack, except that a
			// member that can't act or already runs a JobKill job is skipped.
			case g_emIndividualCommandType.MulAttack:
			{
				foreach (Npc member in things)
				{
					Npc target = t as Npc;
					if (target.CanDoAction || target.HealthState == g_emNpcHealthState.Demon)
					{
						member.FightBody.RunAway = 0f;
						member.FightWith(t);
						member.FightBody.AutoNext = true;
					}
					else if (member.CanDoAction && !member.JobEngine.IsInJob("JobKill"))
					{
						if (member.IsDisciple && member.JobEngine.CanInterruptJob())
						{
							member.FightBody.RunAway = 0f;
							member.FightWith(t);
						}
						else
						{
							member.JobEngine.BeginJob(JobMgr.Instance.CreateJob("JobKill", null, t));
						}
						break;
					}
				}
				break;
			}
			}
			// Fired after every case, including those that only open a dialog, so the bound unit's
			// display refreshes; for MulAttack BindThing is null here.
			EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, BindThing);
		}

		/// <summary>
		/// Puts the victim into a 10-second JobFaceIdle job, transfers the body from the attacker
		/// to it, then turns the attacker into a corpse without updating its bag.
		/// </summary>
		private void DeathRobBody(Npc t, Npc from)
		{
			JobBase job = JobMgr.Instance.CreateJob("JobFaceIdle", null, null, 10f, "被夺舍");
			t.JobEngine.BeginJob(job);
			t.BeRobBody(from, 0);
			from.ChangeToCorpse(updateBag: false);
		}

		/// <summary>
		/// Limits the meditation length by remaining lifespan and by half of the Practice need
		/// scaled by the magic's Param2. Example: MaxAge 100 and Age 40 give 59; Practice 30 gives
		/// 15, times Param2 2 is 30; the slider maximum is min(30, 59) = 30.
		/// </summary>
		private void CloseDoor(Npc t, BuildingThing bd, int key)
		{
			MainManager.Instance.Pause();
			float sliderMax = t.MaxAge - t.Age - 1f;
			MagicDef magicDef = PracticeMgr.Instance.GetMagicDef("ClosedDoor");
			float halfNeed = t.Needs.GetNeedValue(g_emNeedType.Practice) / 2f;
			sliderMax = Mathf.Min(halfNeed * magicDef.Param2, sliderMax);
			// Below one unit there is nothing to choose, so the player is told and the game
			// resumed without a command.
			if (sliderMax < 1f)
			{
				Wnd_Message.Show("寿命或者精元不足，无法入定。");
				MainManager.Instance.Play(0f);
			}
			else
			{
				Wnd_Message.ShowSlider("选择入定时长", 2, delegate(float rs)
				{
					// The slider value is truncated to an int; 0 adds no command, and play resumes
					// either way.
					int duration = (int)rs;
					if (duration > 0)
					{
						t.RemoveCommand("ClosedDoor", fail: false);
						t.AddCommand("ClosedDoor", key, bd, duration).WorkParam3 = magicname;
					}
					// The label formatter shows the duration as time (value divided by Param2),
					// the lifespan consumed and the essence consumed (value divided by Param2,
					// doubled) against what the unit has.
					MainManager.Instance.Play(0f);
				}, true, (float v) => $"时长:{GameDefine.Time2String(v / magicDef.Param2)}\n消耗寿元:{v:N0}/{t.MaxAge - t.Age:N0}   消耗精元：{v / magicDef.Param2 * 2f:N0}/{t.Needs.GetNeedValue(g_emNeedType.Practice):N0}", (int)sliderMax);
			}
		}

		/// <summary>
		/// Builds the list of techniques npc can pass to him from two sources, the learned skill
		/// trees' system esoterica and npc's own esoterica list, and opens a one-choice picker; the
		/// pick becomes a TeachHim command carrying the pupil's id and the esoterica id.
		/// </summary>
		private void TeachHim(Npc npc, Npc him)
		{
			// Nothing is teachable only when there are no learned trees and the list is null; an
			// empty non-null list still opens a picker, which may then have no entries.
			if (npc.PropertyMgr.Practice.LearnedTree.Count == 0 && npc.PropertyMgr.Practice.EsotericaList == null)
			{
				Wnd_Message.Show("没有可以传授的秘籍或者参悟", 1, null, false);
				return;
			}
			List<Teachdata> datas = new List<Teachdata>();
			if (npc.PropertyMgr.Practice.LearnedTree.Count > 0)
			{
				foreach (string treeName in npc.PropertyMgr.Practice.LearnedTree)
				{
					NpcSkillTreeDef def = PracticeMgr.Instance.SkillTree.GetDef(treeName);
					if (def == null)
					{
						continue;
					}
					EsotericaData sysEsoterica = EsotericaMgr.Instance.GetSysEsoterica(def.Esoteriac);
					if (sysEsoterica == null)
					{
						continue;
					}
					EsoteriacDef esotericaTemplate = EsotericaMgr.Instance.GetEsotericaTemplate(sysEsoterica.TID);
					// An entry is offered only when its template exists and is not hidden, its
					// level is within the pupil's GongStateLevel, and the pupil can still be
					// taught it.
					if (esotericaTemplate != null && esotericaTemplate.Hide <= 0 && sysEsoterica.GLevel <= him.PropertyMgr.Practice.GongStateLevel && him.PropertyMgr.Practice.CanBeTeach(def.Esoteriac))
					{
						// The pupil needs half the normal tree experience; for example a need of
						// 300 gives 150, and a pupil with 120 TreeExp sees the line in red with
						// the entry disabled.
						float expNeed = him.PropertyMgr.Practice.GetTreeExpNeed(sysEsoterica.Difficulty) / 2f;
						string expText = $"参悟经验：{expNeed:F0}/{him.PropertyMgr.Practice.TreeExp:F0}";
						bool enable = true;
						if (expNeed > him.PropertyMgr.Practice.TreeExp)
						{
							expText = "[color=#ff0000]" + expText + "[/color]";
							enable = false;
						}
						datas.Add(new Teachdata
						{
							id = def.Esoteriac,
							enable = enable,
							name = esotericaTemplate.DisplayName,
							icon = esotericaTemplate.GetIcon(),
							tip = expText + "\n" + esotericaTemplate.Desc + esotericaTemplate.GetEffectDesc(sysEsoterica)
						});
					}
				}
			}
			if (npc.PropertyMgr.Practice.EsotericaList != null)
			{
				foreach (string esotericaId in npc.PropertyMgr.Practice.EsotericaList)
				{
					EsotericaData esoterica = EsotericaMgr.Instance.GetEsoterica(esotericaId);
					if (esoterica == null)
					{
						continue;
					}
					EsoteriacDef esotericaTemplate = EsotericaMgr.Instance.GetEsotericaTemplate(esoterica.TID);
					if (esotericaTemplate != null && esotericaTemplate.Hide <= 0 && esoterica.GLevel <= him.PropertyMgr.Practice.GongStateLevel && him.PropertyMgr.Practice.CanBeTeach(esotericaId))
					{
						float expNeed = him.PropertyMgr.Practice.GetTreeExpNeed(esoterica.Difficulty) / 2f;
						string expText = $"参悟经验：{expNeed:F0}/{him.PropertyMgr.Practice.TreeExp:F0}";
						bool enable = true;
						if (expNeed > him.PropertyMgr.Practice.TreeExp)
						{
							expText = "[color=#ff0000]" + expText + "[/color]";
							enable = false;
						}
						datas.Add(new Teachdata
						{
							id = esotericaId,
							enable = enable,
							name = esoterica.DisplayName,
							icon = esotericaTemplate.GetIcon(),
							tip = expText + "\n" + esotericaTemplate.Desc + "\n[size=10][color=#D06508]" + esotericaTemplate.GetEffectDesc(esoterica) + "[/color][/size]"
						});
					}
				}
			}
			// Sorts enabled entries first: true.CompareTo(false) is 1, so d2 before d1 puts true
			// ahead. Names and enables are built after sorting, so picker indexes match datas.
			datas.Sort((Teachdata d1, Teachdata d2) => d2.enable.CompareTo(d1.enable));
			List<string> names = new List<string>();
			List<bool> enables = new List<bool>();
			foreach (Teachdata data in datas)
			{
				names.Add(data.name);
				enables.Add(data.enable);
			}
			// Exactly one item must be chosen (min and max both 1); a null or empty result means
			// cancel and adds no command.
			Wnd_SelectCommon.Instance.Select(names, delegate(List<int> rs)
			{
				if (rs != null && rs.Count != 0)
				{
					npc.RemoveCommand("TeachHim", fail: false);
					npc.AddCommand("TeachHim", him.ID, datas[rs[0]].id);
				}
			}, 1, 1, null, null, null, enables, "请选择秘籍", delegate(UI_NormlSelectItem item, int index)
			{
				Teachdata teachdata = datas[index];
				item.icon = teachdata.icon;
				item.title = teachdata.name;
				item.tooltips = teachdata.tip;
			});
		}

		/// <summary>
		/// Offers the topmost removed body parts of t: a removed part is listed only when its
		/// parent is not also removed, and Meridian parts are left out. The chosen part's def name
		/// goes into a BuildBody command for npc.
		/// </summary>
		private void BuildBody(Npc npc, Npc t)
		{
			List<NpcBodyData.NpcBodyPart> removedParts = t.PropertyMgr.BodyData.RemovedParts;
			List<NpcBodyData.NpcBodyPart> parts = new List<NpcBodyData.NpcBodyPart>();
			foreach (NpcBodyData.NpcBodyPart part in removedParts)
			{
				if ((part.Parent == null || !removedParts.Contains(part.Parent)) && part.def.Kind != g_emBodyPartKind.Meridian)
				{
					parts.Add(part);
				}
			}
			List<string> names = new List<string>();
			if (parts != null)
			{
				foreach (NpcBodyData.NpcBodyPart part in parts)
				{
					names.Add(part.def.DisplayName);
				}
			}
			Wnd_SelectCommon.Instance.Select(names, delegate(List<int> rs)
			{
				if (rs != null && rs.Count != 0)
				{
					npc.RemoveCommand("BuildBody", fail: false);
					npc.AddCommand("BuildBody", t.ID, parts[rs[0]].def.Name);
				}
			}, 1, 1, null, null, null, null, "请选择", null);
		}

		/// <summary>
		/// Only a completed apply switches back to Select mode and announces IndividualApply; when
		/// did is false the mode stays active so the player can pick again.
		/// </summary>
		protected override void OnApplyFinish(bool did)
		{
			if (did)
			{
				UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Select);
				EventMgr.Instance.EventTrigger(g_emEvent.IndividualApply, null, Type);
			}
		}

		/// <summary>
		/// Decides whether the hovered cell or thing is a legal target for Type, writing the reason
		/// into the head message; error text shows red and success hints use error false.
		/// </summary>
		protected override bool CheckThing(int key, Thing t)
		{
			// Any type that needs a thing fails on an empty cell before the per-type rules run.
			if (GetThingType() != g_emThingType.None && t == null)
			{
				return false;
			}
			// Items with no free count are rejected up front for every item-targeting type.
			if (GetThingType() == g_emThingType.Item && (t as ItemThing).FreeCount == 0)
			{
				return false;
			}
			if (t != null && t.IsHide)
			{
				return false;
			}
			switch (Type)
			{
			case g_emIndividualCommandType.CloseDoor:
			case g_emIndividualCommandType.AbsorbLing:
			{
				BuildingThing building = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building) as BuildingThing;
				if (building != null)
				{
					// The building passes when the unit is already inside it or it has a free lock
					// and work space, and it also needs a Practice tag and a walkable touch grid
					// from the unit's cell.
					if (((BindThing as Npc).InBuilding != building && ((building.Lock.FreeCount == 0 || building.CheckWorkSpace() <= 0) && (BindThing as Npc).InBuilding != building)) || building.TagData.CheckTag("Practice") <= 0 || building.GetWalkAbleTouchGrid(BindThing.Key, pathfind: false) == 0)
					{
						SetHeadMsg("不适合或者已被占用");
						return false;
					}
					SetHeadMsg(null);
					return true;
				}
				// Without a building the bare cell must be lit and reachable with the path ending
				// on the cell itself.
				bool reachable = !BindThing.map.IsInDark(key) && BindThing.map.CheckPath(BindThing, key, g_emPathEndMode.OnPos) > 0;
				if (!reachable)
				{
					SetHeadMsg("地点不可达");
				}
				else
				{
					SetHeadMsg(null);
				}
				return reachable;
			}
			case g_emIndividualCommandType.AbsorbLing_Thing:
			{
				Thing thing = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building);
				if (thing == null)
				{
					thing = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Plant);
					// A plant counts only if it is a low plant, high plant or mine; any other
					// plant is treated as no target.
					if (thing != null && thing.def.Plant.Kind != g_emPlantKind.LowPlant && thing.def.Plant.Kind != g_emPlantKind.HighPlant && thing.def.Plant.Kind != g_emPlantKind.Mine)
					{
						thing = null;
					}
				}
				if (thing != null)
				{
					// The thing only has to be touched, not stood on, so the path end mode is
					// Touch; the case then breaks to the final return true.
					bool reachable = !BindThing.map.IsInDark(key) && BindThing.map.CheckPath(BindThing, key, g_emPathEndMode.Touch) > 0;
					if (!reachable)
					{
						SetHeadMsg("地点不可达");
						return false;
					}
					if (thing.LingV <= 0f)
					{
						SetHeadMsg("该物体没有灵气");
						return false;
					}
					SetHeadMsg(null);
				}
				else
				{
					SetHeadMsg(null);
					return false;
				}
				break;
			}
			case g_emIndividualCommandType.SoulCrystalLingPowerUp:
			{
				bool free = (t as ItemThing).FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("该物品正在被使用");
					return false;
				}
				if (t.Accommodate <= 0f)
				{
					SetHeadMsg("该物品不能被灵淬了");
					return false;
				}
				// Both the warehouse count and a map search must find a crystal, the second
				// matching the lookup Apply2Thing uses to reserve it.
				if (World.Instance.Warehouse.GetItemCount("Item_SoulCrystalLing") <= 0)
				{
					SetHeadMsg("找不到物品[灵珀]");
					return false;
				}
				ItemThing crystal = World.Instance.map.Things.FindItem(null, 9999, "Item_SoulCrystalLing", 0, false, null, 0, 9999, null, false);
				if (crystal == null)
				{
					SetHeadMsg("找不到物品[灵珀]");
					return false;
				}
				ItemThing item = t as ItemThing;
				// Success chance falls by a factor of 0.8 per level of Rate plus existing power;
				// Rate 3 with LingPower 2 gives 0.8^5, about 0.33.
				float rate = Mathf.Pow(0.8f, item.Rate + item.LingPower);
				SetHeadMsg($"灵淬成功率：{GameUlt.GetRateString(rate)}", error: false);
				return free;
			}
			case g_emIndividualCommandType.SoulCrystalYouPowerUp:
			{
				bool free = (t as ItemThing).FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("该物品正在被使用");
					return false;
				}
				// Items at Rate 12 or higher can't be strengthened further this way.
				if (t.Rate >= 12)
				{
					SetHeadMsg("该物品已经不能再幽淬了");
					return false;
				}
				if (World.Instance.Warehouse.GetItemCount("Item_SoulCrystalYou") <= 0)
				{
					SetHeadMsg("找不到物品[幽珀]");
					return false;
				}
				ItemThing crystal = World.Instance.map.Things.FindItem(null, 9999, "Item_SoulCrystalYou", 0, false, null, 0, 9999, null, false);
				if (crystal == null)
				{
					SetHeadMsg("找不到物品[幽珀]");
					return false;
				}
				ItemThing item = t as ItemThing;
				float rate = Mathf.Pow(0.8f, item.Rate + item.YouPower);
				SetHeadMsg($"幽淬成功率：{GameUlt.GetRateString(rate)}", error: false);
				return free;
			}
			case g_emIndividualCommandType.AbsorbLing_Item:
			{
				bool free = (t as ItemThing).FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("该物品正在被使用");
					return false;
				}
				if (t.LingV <= 0f)
				{
					SetHeadMsg("该物品没有灵气");
					return false;
				}
				SetHeadMsg(null);
				return free;
			}
			case g_emIndividualCommandType.RebornSelf:
			{
				if (t.def.Name != "Item_SoulPearl")
				{
					SetHeadMsg("该物品不是玄牝珠");
					return false;
				}
				bool free = (t as ItemThing).FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("该物品正在被使用");
					return false;
				}
				SetHeadMsg(null);
				return free;
			}
			case g_emIndividualCommandType.BuildPuppet:
			{
				bool free = (t as ItemThing).FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("该物品正在被使用");
					return false;
				}
				if (t.TagData.CheckTag("Puppet") <= 0)
				{
					SetHeadMsg("该物品不能作为赋灵对象");
					return false;
				}
				SetHeadMsg(null);
				return free;
			}
			case g_emIndividualCommandType.Plant:
			{
				PlantThing plantThing = t as PlantThing;
				// Only high and low plants qualify; a free lock is also required, and the case
				// then breaks to the final return true.
				if (plantThing.def.Plant.Kind != g_emPlantKind.HighPlant && plantThing.def.Plant.Kind != g_emPlantKind.LowPlant)
				{
					SetHeadMsg(null);
					return false;
				}
				bool free = plantThing.Lock.FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("该植物正在被使用");
					return false;
				}
				SetHeadMsg(null);
				break;
			}
			case g_emIndividualCommandType.NormalNpc:
			case g_emIndividualCommandType.NormalNpcRace:
			case g_emIndividualCommandType.NormalRaceSexNpc:
			case g_emIndividualCommandType.Npc:
			case g_emIndividualCommandType.NpcWithSelf:
			{
				Npc npc = t as Npc;
				if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_MAGIC))
				{
					SetHeadMsg("该角色正在被施展神通");
					return false;
				}
				// Rejects puppets, zombies, invalid, dead or fully locked Npcs, the unit itself
				// unless the type is NpcWithSelf, disciples unless the type is Npc or NpcWithSelf,
				// a different race for the Race types, and the same sex for NormalRaceSexNpc.
				if (npc.IsPuppet || npc.IsZombie || (Type != g_emIndividualCommandType.NpcWithSelf && npc == BindThing) || !npc.IsValid || npc.IsDeath || npc.Lock.FreeCount <= 0 || (Type != g_emIndividualCommandType.Npc && Type != g_emIndividualCommandType.NpcWithSelf && npc.IsDisciple) || ((Type == g_emIndividualCommandType.NormalRaceSexNpc || Type == g_emIndividualCommandType.NormalNpcRace) && npc.Race != (BindThing as Npc).Race) || (Type == g_emIndividualCommandType.NormalRaceSexNpc && npc.Sex == (BindThing as Npc).Sex))
				{
					SetHeadMsg("该角色不能作为目标");
					return false;
				}
				if (flag != g_emNpcSpecailFlag.None && npc.HasSpecialFlag(flag))
				{
					SetHeadMsg("该角色不能再次作为目标了");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.MakeSoulCrystal:
			{
				Npc npc = t as Npc;
				if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_MAGIC))
				{
					SetHeadMsg("该角色正在被施展神通");
					return false;
				}
				// Lingering disciples are allowed; other disciples, corpses, the unit itself and
				// Npcs flagged with FLAG_DROPSOULCRYSTAL are rejected.
				if (npc == BindThing || !npc.IsValid || npc.IsCorpse || npc.Lock.FreeCount <= 0 || npc.IsPuppet || npc.IsZombie || (npc.IsDisciple && !npc.IsLingering) || npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_DROPSOULCRYSTAL))
				{
					SetHeadMsg("该角色不能作为目标");
					return false;
				}
				if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_DROPSOULCRYSTAL))
				{
					SetHeadMsg("该角色已经失去珀了");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.RobBodyLow:
			case g_emIndividualCommandType.RobBodyHigh:
			{
				Npc npc = t as Npc;
				if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_MAGIC))
				{
					SetHeadMsg("该角色正在被施展神通");
					return false;
				}
				if (npc == BindThing || !npc.IsValid || npc.IsDeath || npc.IsDisciple || npc.Lock.FreeCount <= 0 || npc.IsPuppet || npc.IsZombie)
				{
					SetHeadMsg("该角色不能作为夺舍目标");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.AbsorbLing_Live:
			{
				Npc npc = t as Npc;
				if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_MAGIC))
				{
					SetHeadMsg("该角色正在被施展神通");
					return false;
				}
				if (npc == BindThing || !npc.IsValid || npc.IsDeath || npc.Rank == g_emNpcRank.Disciple || npc.Lock.FreeCount <= 0 || npc.IsPuppet || npc.IsZombie)
				{
					SetHeadMsg("该角色不能被吸灵");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.DieStay:
			{
				Npc npc = t as Npc;
				if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_MAGIC))
				{
					SetHeadMsg("该角色正在被施展神通");
					return false;
				}
				// A lingering target has a positive CorpseTime but is not yet a corpse; the two
				// checks give the two different messages.
				if (npc == BindThing || npc.CorpseTime <= 0f || npc.Lock.FreeCount <= 0)
				{
					SetHeadMsg("该角色不在弥留状态");
					return false;
				}
				if (npc.IsCorpse)
				{
					SetHeadMsg("角色已经死亡");
					return false;
				}
				if (flag != g_emNpcSpecailFlag.None && npc.HasSpecialFlag(flag))
				{
					SetHeadMsg("该角色不能再次作为目标了");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.AbsorbLing_Body:
			case g_emIndividualCommandType.MakePuppet:
			{
				Npc npc = t as Npc;
				if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_MAGIC))
				{
					SetHeadMsg("该角色正在被施展神通");
					return false;
				}
				// Requires a corpse that is not a puppet or zombie and has no puppet bound to it.
				if (npc == BindThing || !npc.IsCorpse || npc.Lock.FreeCount <= 0 || npc.IsPuppet || npc.IsZombie || npc.CheckSpecialFlag(g_emNpcSpecailFlag.PuppetBindNpc) > 0)
				{
					SetHeadMsg("该单位不能作为目标");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.BrokenNeck:
			case g_emIndividualCommandType.BrokenGodNeck:
			{
				BuildingThing buildingThing = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building) as BuildingThing;
				if (buildingThing != null)
				{
					// Same building rule as CloseDoor and AbsorbLing: occupancy, Practice tag and
					// a walkable touch grid.
					if ((BindThing as Npc).InBuilding != buildingThing && ((buildingThing.Lock.FreeCount == 0 || buildingThing.CheckWorkSpace() <= 0) && (BindThing as Npc).InBuilding != buildingThing) || (buildingThing.TagData.CheckTag("Practice") <= 0 || buildingThing.GetWalkAbleTouchGrid(BindThing.Key, pathfind: false) == 0))
					{
						SetHeadMsg("不适合或者已被占用");
						return false;
					}
					SetHeadMsg(null);
					return true;
				}
				bool reachable = !BindThing.map.IsInDark(key) && BindThing.map.CheckPath(BindThing, key, g_emPathEndMode.OnPos) > 0;
				if (!reachable)
				{
					SetHeadMsg("地点不可达");
				}
				else
				{
					SetHeadMsg(null);
				}
				return reachable;
			}
			case g_emIndividualCommandType.MoveNpc:
			{
				// Placement is refused on any cell with a building; otherwise the cell must be lit
				// and walkable, with no path check from the unit.
				BuildingThing building = BindThing.map.Things.GetThingAtGrid(key, g_emThingType.Building) as BuildingThing;
				if (building != null)
				{
					SetHeadMsg("地点不可达");
					return false;
				}
				SetHeadMsg(null);
				bool walkable = !BindThing.map.IsInDark(key) && BindThing.map.CheckGridWalkAble(key);
				if (!walkable)
				{
					SetHeadMsg("地点不可达");
				}
				else
				{
					SetHeadMsg(null);
				}
				return walkable;
			}
			case g_emIndividualCommandType.ItemShelfFabo:
			{
				bool isFabao = t.def.Item != null && t.def.Item.Lable == g_emItemLable.FightFabao;
				if (!isFabao)
				{
					SetHeadMsg("不是法宝");
					return false;
				}
				bool free = (t as ItemThing).FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("没有多余的个数");
					return false;
				}
				SetHeadMsg(null);
				return free;
			}
			case g_emIndividualCommandType.ItemShelf:
			{
				bool free = (t as ItemThing).FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("没有多余的个数");
					return false;
				}
				SetHeadMsg(null);
				return free;
			}
			case g_emIndividualCommandType.EatItem:
			{
				ItemThing itemThing = t as ItemThing;
				bool free = itemThing.FreeCount > 0;
				if (!free)
				{
					SetHeadMsg("没有多余的个数");
					return false;
				}
				if (!itemThing.EatAble())
				{
					SetHeadMsg("该物品不能食用");
					return false;
				}
				SetHeadMsg(null);
				return free;
			}
			case g_emIndividualCommandType.EquipItem:
			{
				Npc npc = BindThing as Npc;
				if ((t.def.Item.Kind != g_emItemKind.Equipment && t.def.Item.Equip == null && (t as ItemThing).EquptData == null) || (t as ItemThing).FreeCount <= 0)
				{
					SetHeadMsg("不能装备或者已被锁定");
					return false;
				}
				// Units whose rank is not Disciple may not equip fight fabao or esoterica items.
				if (npc.Rank != g_emNpcRank.Disciple)
				{
					if (t.def.Item.Lable == g_emItemLable.FightFabao || t.def.Item.Lable == g_emItemLable.Esoterica)
					{
						SetHeadMsg("外门弟子不能装备战斗法宝或秘籍");
						return false;
					}
				}
				if ((t as ItemThing).IsEsoterica && npc.PropertyMgr.Practice.LearnedEsoterical((t as ItemThing).EsotericaID))
				{
					SetHeadMsg("这个秘籍已经学会了");
					return false;
				}
				// A Bind2Npc of 0 means unbound; any other value must equal the equipping unit's
				// id.
				if ((t as ItemThing).Bind2Npc != 0 && (t as ItemThing).Bind2Npc != npc.ID)
				{
					SetHeadMsg("已经被其他角色绑定");
					return false;
				}
				if (npc.CheckEquipCell(t as ItemThing) == 0)
				{
					SetHeadMsg("没有对应的装备槽位了");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.Teach:
			{
				Npc npc = t as Npc;
				if (!npc.IsValid || npc.Rank != g_emNpcRank.Disciple)
				{
					SetHeadMsg("不是内门弟子");
					return false;
				}
				// The target must be a Disciple-rank Npc whose MasterID is the bound unit.
				bool isStudent = npc.PropertyMgr.Practice.MasterID == BindThing.ID;
				if (!isStudent)
				{
					SetHeadMsg($"该角色的师傅并非{BindThing.GetName()}");
					return false;
				}
				if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_MAGIC) || npc.Lock.FreeCount <= 0)
				{
					SetHeadMsg("该角色正忙");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.Attack:
			case g_emIndividualCommandType.MulAttack:
			{
				Npc npc = t as Npc;
				bool attackable = npc.IsValid && !npc.IsCorpse && npc != BindThing;
				if (!attackable)
				{
					SetHeadMsg("该对象不能被攻击");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.CastSkill:
			{
				Npc npc = t as Npc;
				// A Thing-target skill needs a matching fight relation, a positive selection
				// condition when one exists, and a living Npc in Normal health; with no Npc (point
				// or area skills) the cell is accepted.
				if (npc != null)
				{
					FightSkillDef skillDef = FightMgr.Instance.GetSkillDef(szParam);
					if (!FightDefine.FitFightRelation(BindThing as Npc, npc, skillDef))
					{
						SetHeadMsg("不能作为此技能的对象");
						return false;
					}
					FightDefine.SelectHelper selectHelper = FightDefine.SelectHelpers[skillDef.SelectType];
					if (selectHelper.Con != null && selectHelper.Con(BindThing.FightBody, npc.FightBody) <= 0f)
					{
						SetHeadMsg("不能作为此技能的对象");
						return false;
					}
					bool valid = npc.IsValid && !npc.IsDeath && npc.HealthState == g_emNpcHealthState.Normal;
					if (!valid)
					{
						SetHeadMsg("不能作为此技能的对象");
						return false;
					}
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.RefiningFabao:
			{
				if (t.def.Item.Lable == g_emItemLable.FightFabao || t.def.Item.Lable == g_emItemLable.TreasureFabao || t.def.Item.Lable == g_emItemLable.Esoterica)
				{
					SetHeadMsg("该物品不能用于炼制");
					return false;
				}
				if ((t as ItemThing).FreeCount <= 0)
				{
					SetHeadMsg("没有空闲的个数");
					return false;
				}
				Npc npc = BindThing as Npc;
				// The cost grows with the square of the item's Rate: Rate 2 costs 2 * 2 * 500 =
				// 2000 ling, Rate 3 costs 4500. In real mode the success rate text is replaced by
				// an unknown marker.
				float rate = GameDefine.RefiningRate(npc, t.Rate);
				int lingCost = t.Rate * t.Rate * 500;
				if (lingCost > npc.LingV)
				{
					SetHeadMsg($"灵气不足:{lingCost}({npc.LingV:N0}) 炼制成功率:{((!World.Instance.IsRealMode) ? GameUlt.GetRateString(rate) : "未知")}");
					return false;
				}
				SetHeadMsg($"成功率:{((!World.Instance.IsRealMode) ? GameUlt.GetRateString(rate) : "未知")} 灵气:{lingCost} 心境:{GameDefine.MindState2Txt[npc.Needs.GetNeedLevel(g_emNeedType.MindState)]}", error: false);
				return true;
			}
			case g_emIndividualCommandType.PaintCharm:
			{
				if (t.def.Item.Lable != g_emItemLable.SpellPaper)
				{
					SetHeadMsg("该物品不能用于绘制符咒");
					return false;
				}
				if ((t as ItemThing).FreeCount <= 0)
				{
					SetHeadMsg("没有空闲的个数");
					return false;
				}
				Npc npc = BindThing as Npc;
				// Painting always costs a flat 200 ling, checked against the unit's current LingV.
				float lingCost = 200f;
				if (lingCost > npc.LingV)
				{
					SetHeadMsg($"所需灵气不足:{lingCost}({npc.LingV:N0})");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.RefiningDan:
			{
				if (!t.IsValid || t.TagData.CheckTag("RefiningDan") <= 0)
				{
					SetHeadMsg("不能用来炼丹");
					return false;
				}
				// The furnace must be working, have work space and an empty produce list, since
				// Apply2Thing queues a new entry there.
				if ((t as BuildingThing).BuildingState != g_emBuildingState.Working || (t as BuildingThing).CheckWorkSpace() <= 0 || (t as BuildingThing).ProduceMachine.m_lisProduceList.Count > 0)
				{
					SetHeadMsg("该建筑正忙");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			case g_emIndividualCommandType.Bury:
			{
				if (!t.IsValid || t.TagData.CheckTag("Bury") <= 0)
				{
					SetHeadMsg("不能用来埋葬");
					return false;
				}
				if ((t as BuildingThing).BuildingState != g_emBuildingState.Working || (t as BuildingThing).CheckWorkSpace() <= 0 || t.Lock.FreeCount <= 0)
				{
					SetHeadMsg("该建筑正忙");
					return false;
				}
				if ((t as BuildingThing).CheckWorkSpace() == -1)
				{
					SetHeadMsg("已经被使用");
					return false;
				}
				SetHeadMsg(null);
				return true;
			}
			}
			// Types with no case here, and cases that break out of the switch, accept the target.
			return true;
		}

		/// <summary>
		/// Tells OnModeStep what to hit-test: Item, Npc, Plant or Building pick a thing, while None
		/// means the bare cell is the target. BrokenNeck, BrokenGodNeck and CastSkill skills that
		/// are neither Thing, Point nor Area fall through to None.
		/// </summary>
		protected override g_emThingType GetThingType()
		{
			switch (Type)
			{
			default:
				switch (Type)
				{
				case g_emIndividualCommandType.BrokenNeck:
					break;
				case g_emIndividualCommandType.EatItem:
				case g_emIndividualCommandType.EquipItem:
				case g_emIndividualCommandType.RefiningFabao:
				case g_emIndividualCommandType.PaintCharm:
				case g_emIndividualCommandType.ItemShelf:
				case g_emIndividualCommandType.ItemShelfFabo:
					return g_emThingType.Item;
				case g_emIndividualCommandType.Attack:
				case g_emIndividualCommandType.Teach:
				case g_emIndividualCommandType.MulAttack:
					return g_emThingType.Npc;
				case g_emIndividualCommandType.CastSkill:
				{
					// The skill's selection helper decides between picking an Npc and picking a
					// point, matching how Apply2Thing casts it.
					FightSkillDef skillDef = FightMgr.Instance.GetSkillDef(szParam);
					FightDefine.SelectHelper selectHelper = FightDefine.SelectHelpers[skillDef.SelectType];
					if (selectHelper.Type == g_emFightSkillTargetType.Thing)
					{
						return g_emThingType.Npc;
					}
					if (selectHelper.Type == g_emFightSkillTargetType.Point || selectHelper.Type == g_emFightSkillTargetType.Area)
					{
						return g_emThingType.None;
					}
					break;
				}
				case g_emIndividualCommandType.RefiningDan:
				case g_emIndividualCommandType.Bury:
					return g_emThingType.Building;
				}
				break;
			case g_emIndividualCommandType.BrokenGodNeck:
				break;
			case g_emIndividualCommandType.CloseDoor:
			case g_emIndividualCommandType.AbsorbLing:
			case g_emIndividualCommandType.AbsorbLing_Thing:
				return g_emThingType.None;
			case g_emIndividualCommandType.AbsorbLing_Item:
			case g_emIndividualCommandType.BuildPuppet:
			case g_emIndividualCommandType.SoulCrystalYouPowerUp:
			case g_emIndividualCommandType.SoulCrystalLingPowerUp:
			case g_emIndividualCommandType.RebornSelf:
				return g_emThingType.Item;
			case g_emIndividualCommandType.RobBodyLow:
			case g_emIndividualCommandType.RobBodyHigh:
			case g_emIndividualCommandType.NpcWithSelf:
			case g_emIndividualCommandType.Npc:
			case g_emIndividualCommandType.NormalNpc:
			case g_emIndividualCommandType.NormalNpcRace:
			case g_emIndividualCommandType.NormalRaceSexNpc:
			case g_emIndividualCommandType.DieStay:
			case g_emIndividualCommandType.AbsorbLing_Live:
			case g_emIndividualCommandType.AbsorbLing_Body:
			case g_emIndividualCommandType.MakePuppet:
			case g_emIndividualCommandType.MakeSoulCrystal:
				return g_emThingType.Npc;
			case g_emIndividualCommandType.Plant:
				return g_emThingType.Plant;
			}
			return g_emThingType.None;
		}
	}
}
