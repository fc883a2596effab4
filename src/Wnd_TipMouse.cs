/*
 * Tooltip that follows the mouse: Show opens the window on first use and sets its text, and
 * OnUpdate moves it each frame to the position GRoot's popup helper gives for its content pane.
 */
using FairyGUI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;

public class Wnd_TipMouse : Window
{
	public static Wnd_TipMouse Instance
	{
		get
		{
			return UILogicMgr.GetWindow<Wnd_TipMouse>();
		}
	}

	protected override void OnInit()
	{
		this.UIInfo = UI_Tip_Mouse.CreateInstance();
		this.contentPane = this.UIInfo;
		this.UIInfo.opaque = false;
	}

	public void Show(string txt)
	{
		if (!base.isShowing)
		{
			base.ShowOrUpdate();
		}
		this.UIInfo.m_title.text = txt;
	}

	protected override void OnShowUpdate(params object[] objs)
	{
	}

	protected override void OnUpdate()
	{
		base.xy = GRoot.inst.GetPoupPosition(this.contentPane, null, null);
		base.OnUpdate();
	}

	protected override void OnHide()
	{
	}

	private UI_Tip_Mouse UIInfo;
}
