/*
 * Floating name label that follows one NPC, item or area on screen. Get makes a new window for
 * each target, shows it, and moves it to child index 1 of the root. The event handlers registered
 * in OnInit rebuild the label only when the event names this window's target, and OnHide removes
 * them. Each frame OnUpdate hides the label when the target is dark or the zoom level is wrong,
 * and otherwise projects the target's world position onto the UI.
 */
using System;
using DG.Tweening;
using FairyGUI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;

public class Wnd_ThingHUD : Window
{
	public static Wnd_ThingHUD Get(Thing t = null, AreaBase a = null)
	{
		Wnd_ThingHUD hud = new Wnd_ThingHUD();
		hud.thing = t;
		hud.area = a;
		hud.Show(new object[0]);
		hud.root.SetChildIndex(hud, 1);
		return hud;
	}

	protected override void OnInit()
	{
		this.UIInfo = UI_ThingHUD.CreateInstance();
		this.contentPane = this.UIInfo;
		this.UIInfo.opaque = false;
		// Not touchable, so clicks pass through the label to the map below.
		this.UIInfo.touchable = false;
		EventMgr.Instance.RegisterEvent(g_emEvent.ThingUpdate, this.OnThingUpdateData);
		EventMgr.Instance.RegisterEvent(g_emEvent.UpdateThingHUD, this.OnThingHUDUpdate);
		EventMgr.Instance.RegisterEvent(g_emEvent.AreaUpdate, this.OnAreaUpdate);
	}

	private void OnThingHUDUpdate(Thing t, params object[] objs)
	{
		if (this.thing == null || t != this.thing)
		{
			return;
		}
		this.UpdateBase();
	}

	private void OnThingUpdateData(Thing t, params object[] objs)
	{
		if (this.thing == null || t != this.thing)
		{
			return;
		}
		this.UpdateBase();
	}

	private void OnAreaUpdate(Thing t, params object[] objs)
	{
		AreaBase areaBase = objs[0] as AreaBase;
		if (this.area == null || areaBase != this.area)
		{
			return;
		}
		this.UpdateBase();
	}

	protected override void OnShowUpdate(params object[] objs)
	{
		if (this.thing != null)
		{
			if (this.thing.ThingType == g_emThingType.Npc)
			{
				// Mode indices: player NPC 0, other NPC 3, item 1, area 2; other thing types keep
				// the index already selected.
				this.UIInfo.m_Mode.selectedIndex = (this.thing.IsPlayerThing ? 0 : 3);
			}
			if (this.thing.ThingType == g_emThingType.Item)
			{
				this.UIInfo.m_Mode.selectedIndex = 1;
			}
		}
		else if (this.area != null)
		{
			this.UIInfo.m_Mode.selectedIndex = 2;
		}
		this.UpdateBase();
	}

	private void UpdateBase()
	{
		string label = string.Empty;
		if (this.thing != null)
		{
			// Rate 3 and above wraps the name in that rate's colour tag; a count above 1 appends
			// "x" and the count with no space, e.g. a stack of 5 reads "Namex5".
			if (this.thing.Rate >= 3)
			{
				Color rateColor = GameDefine.GetRateColor(this.thing.Rate);
				label = string.Format("[color=#{0}]{1}[/color]", GameUlt.Color2HtmlString(rateColor), this.thing.GetName());
			}
			else
			{
				label = this.thing.GetName();
			}
			if (this.thing.Count > 1)
			{
				label = label + "x" + this.thing.Count.ToString();
			}
		}
		else if (this.area != null)
		{
			label = this.area.Name;
		}
		this.UIInfo.title = label;
	}

	private bool CheckChange()
	{
		// Only when camera position plus the thing's view position, or the zoom, differs from the
		// cached values does it store the new ones and return true, so the screen projection is
		// skipped on frames where nothing moved.
		if (MapCamera.Instance.transform.position + this.thing.ViewPos != this.lastpos || MapCamera.Instance.MainCamera.orthographicSize != this.osize)
		{
			this.lastpos = MapCamera.Instance.transform.position + this.thing.ViewPos;
			this.osize = MapCamera.Instance.MainCamera.orthographicSize;
			return true;
		}
		return false;
	}

	protected override void OnUpdate()
	{
		Camera mainCamera = MapCamera.Instance.MainCamera;
		if (this.thing != null)
		{
			if (this.thing.InDark)
			{
				base.visible = false;
				return;
			}
			if (this.thing.ThingType == g_emThingType.Npc)
			{
				// Unselected NPC labels hide once orthographic size passes 10; items use 6. At
				// size 8 an unselected NPC shows but an unselected item does not.
				if (mainCamera.orthographicSize > 10f && !this.thing.IsSelected)
				{
					base.visible = false;
				}
				else
				{
					if (this.CheckChange())
					{
						Vector3 screenPos = mainCamera.WorldToScreenPoint(this.thing.ViewPos);
						screenPos.y = Screen.height - screenPos.y;
						base.xy = GRoot.inst.GlobalToLocal(screenPos);
					}
					Npc npc = this.thing as Npc;
					// The bar shows the work left: a toil progress of 0.25 gives a fill of 0.75;
					// it is hidden when there is no job or progress is exactly 0.
					if (npc.JobEngine.CurJob != null && npc.JobEngine.CurJob.GetCurToil().Progress != 0f)
					{
						this.UIInfo.m_Progress.visible = true;
						this.UIInfo.m_Progress.fillAmount = 1f - npc.JobEngine.CurJob.GetCurToil().Progress;
					}
					else
					{
						this.UIInfo.m_Progress.visible = false;
					}
					base.visible = true;
				}
			}
			else if (this.thing.ThingType == g_emThingType.Item)
			{
				if (mainCamera.orthographicSize > 6f && !this.thing.IsSelected)
				{
					base.visible = false;
				}
				else
				{
					if (this.CheckChange())
					{
						Vector3 screenPos = mainCamera.WorldToScreenPoint(this.thing.ViewPos);
						screenPos.y = Screen.height - screenPos.y;
						base.xy = GRoot.inst.GlobalToLocal(screenPos);
					}
					base.visible = true;
				}
			}
		}
		if (this.area != null)
		{
			// Areas work the other way: hidden when zoomed in below 16 unless AreaMgr is showing
			// this area's def name. This toggles the content pane, not the window.
			if (mainCamera.orthographicSize < 16f && AreaMgr.Instance.Showing != this.area.def.Name)
			{
				this.UIInfo.visible = false;
			}
			else
			{
				Vector3 screenPos = mainCamera.WorldToScreenPoint(this.area.Center);
				screenPos.y = Screen.height - screenPos.y;
				base.xy = GRoot.inst.GlobalToLocal(screenPos);
				this.UIInfo.visible = true;
			}
		}
		base.OnUpdate();
	}

	protected override void OnHide()
	{
		EventMgr.Instance.RemoveEvent(g_emEvent.ThingUpdate, this.OnThingUpdateData);
		EventMgr.Instance.RemoveEvent(g_emEvent.AreaUpdate, this.OnAreaUpdate);
		EventMgr.Instance.RemoveEvent(g_emEvent.UpdateThingHUD, this.OnThingHUDUpdate);
	}

	private UI_ThingHUD UIInfo;

	private Thing thing;

	private AreaBase area;

	private Vector3 lastpos;

	private float osize;
}
