/*
 * Shows a full-screen, non-modal mask whose hole tweens onto one UI object or one world point, so
 * a tutorial step can point at it. LockObject saves the current selection, locks tutorial input,
 * shows the window, and captures clicks on the target. Showing the window pauses the game through
 * OnShowUpdate. Once the entry tween ends, OnUpdate keeps the hole on the target each frame. A
 * click on the target hides the window, and OnHide restores selection, input, window movement and
 * game speed, while LockObjectWait lets a coroutine wait until that happens.
 */
using System.Collections;
using DG.Tweening;
using FairyGUI;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;

public class Wnd_TeachMash : Window
{
	public static Wnd_TeachMash Instance
	{
		get
		{
			return UILogicMgr.GetWindow<Wnd_TeachMash>();
		}
	}

	protected override void OnInit()
	{
		this.UIInfo = UI_WindowTeachMask.CreateInstance();
		this.contentPane = this.UIInfo;
		this.UIInfo.opaque = false;
		this.modal = false;
		// The hole starts as large as the whole pane, at its origin.
		this.UIInfo.m_Hole.SetXY(0f, 0f);
		this.UIInfo.m_Hole.width = this.UIInfo.width;
		this.UIInfo.m_Hole.height = this.UIInfo.height;
	}

	public void LockThing(Thing t)
	{
	}

	public static IEnumerator LockObjectWait(GObject obj)
	{
		Wnd_TeachMash.Instance.LockObject(obj);
		yield return new WaitUntil(() => !Wnd_TeachMash.Instance.isShowing);
	}

	public void LockObject(GObject obj)
	{
		base.ShowOrUpdate();
		this.oldselect = UILogicMode_Select.Instance.JustThing;
		UILogicMode_Select.Instance.JustThing = -1;
		TeachExMgr.Instance.LockInput();
		// Any earlier target loses its click capture first, so only one object at a time can close
		// the mask.
		if (this.BindObj != null)
		{
			this.BindObj.onClick.RemoveCapture(this.OnClickObj);
			this.BindObj = null;
		}
		UILogicMgr.Instance.NoClick = true;
		// The target's top-left corner, moved from its own coordinates into the mask's local
		// space.
		Vector2 pos = this.UIInfo.GlobalToLocal(obj.LocalToGlobal(Vector2.zero));
		this.UIInfo.m_Hole.pivotX = obj.pivotX;
		this.UIInfo.m_Hole.pivotY = obj.pivotY;
		Vector2 globleScale = obj.GetGlobleScale();
		// A side longer than 50 shrinks by 10 and, below, shifts by 5, leaving a 5-unit inset on
		// each edge; e.g. a 120x40 button at scale 1 gets a 110x40 hole moved 5 to the right. The
		// tween is kept in EnterT so OnUpdate does not override it while it plays.
		this.EnterT = this.UIInfo.m_Hole.TweenResize(new Vector2(obj.width * globleScale.x - ((obj.width <= 50f) ? 0 : 10), obj.height * globleScale.y - ((obj.height <= 50f) ? 0 : 10)), 0.2f);
		pos.x += ((obj.width <= 50f) ? 0 : 5);
		pos.y += ((obj.height <= 50f) ? 0 : 5);
		this.UIInfo.m_Hole.TweenMove(pos, 0.2f);
		this.BindObj = obj;
		obj.onClick.AddCapture(this.OnClickObj);
		if (this.BindObj != null)
		{
			Wnd_Arrow.Instance.ArrowUI(obj, 2);
			Window.NoMove = true;
		}
	}

	public void LockRect(Vector3 pos, float w = 100f, float h = 100f)
	{
		base.ShowOrUpdate();
		if (this.BindObj != null)
		{
			this.BindObj.onClick.RemoveCapture(this.OnClickObj);
			this.BindObj = null;
		}
		// World point to screen point, then y is flipped because Unity screen y grows upward and
		// FairyGUI's grows downward; the hole is then centred on that point.
		Vector3 screenPos = MapCamera.Instance.MainCamera.WorldToScreenPoint(pos);
		screenPos.y = Screen.height - screenPos.y;
		pos = this.UIInfo.GlobalToLocal(screenPos);
		pos.x -= w / 2f;
		pos.y -= h / 2f;
		this.UIInfo.m_Hole.TweenMove(pos, 0.2f);
		this.UIInfo.m_Hole.TweenResize(new Vector2(w, h), 0.2f);
	}

	private void OnClickObj(EventContext context)
	{
		this.UIInfo.m_Hole.SetSize(0f, 0f);
		base.Hide();
	}

	protected override void OnShowUpdate(params object[] objs)
	{
		base.MakeFullScreen();
		GRoot.inst.LockBringTop = true;
		// The flag pauses the game only once across repeated ShowOrUpdate calls and lets OnHide
		// resume it only once.
		if (!this.pause)
		{
			MainManager.Instance.Pause(true);
			this.pause = true;
		}
	}

	protected override void OnUpdate()
	{
		// Follows the target every frame with the same 50-unit inset rule as LockObject, so moving
		// or scaling targets stay framed.
		if (this.BindObj != null && (this.EnterT == null || !this.EnterT.IsPlaying()))
		{
			Vector2 position = this.UIInfo.GlobalToLocal(this.BindObj.LocalToGlobal(Vector2.zero));
			this.UIInfo.m_Hole.pivotX = this.BindObj.pivotX;
			this.UIInfo.m_Hole.pivotY = this.BindObj.pivotY;
			position.x += ((this.BindObj.width <= 50f) ? 0 : 5);
			position.y += ((this.BindObj.height <= 50f) ? 0 : 5);
			this.UIInfo.m_Hole.position = position;
			Vector2 globleScale = this.BindObj.GetGlobleScale();
			this.UIInfo.m_Hole.SetSize(this.BindObj.width * globleScale.x - ((this.BindObj.width <= 50f) ? 0 : 10), this.BindObj.height * globleScale.y - ((this.BindObj.height <= 50f) ? 0 : 10));
		}
		base.OnUpdate();
	}

	protected override void OnHide()
	{
		UILogicMgr.Instance.NoClick = false;
		GRoot.inst.LockBringTop = false;
		UILogicMode_Select.Instance.JustThing = this.oldselect;
		if (TeachExMgr.Instance != null)
		{
			TeachExMgr.Instance.UnLockInput();
		}
		// LockRect clears BindObj, so the arrow and NoMove reset here only undo what LockObject
		// set.
		if (this.BindObj != null)
		{
			Wnd_Arrow.Instance.Hide();
			Window.NoMove = false;
			this.BindObj.onClick.RemoveCapture(this.OnClickObj);
			this.BindObj = null;
		}
		if (this.pause)
		{
			MainManager.Instance.Play(0f, true);
			this.pause = false;
		}
	}

	private UI_WindowTeachMask UIInfo;

	private GObject BindObj;

	private bool pause;

	private GTweener EnterT;

	private int oldselect;
}
