/*
 * Places a non-interactive arrow window beside either a UI object or a map thing found by id, and
 * recomputes its position every frame in OnUpdate. Point stores the target, the side and the
 * offset, shows the window, sets the direction controller to the side's enum value and places the
 * arrow at once. A UI target always takes precedence, and the thing id is read only when no UI
 * object is set.
 */
using FairyGUI;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// The tutorial's pointer. It follows a thing on the map or a UI object every frame, placed on
/// the side `face` names (its controller shows the matching direction).
/// </summary>
public class Wnd_Arrow : Window
{
    private UI_Wnd_Arrow UIInfo;

    private int thingId;

    private GObject target;

    private EFaceTo face;

    private Vector2 offset;

    public static Wnd_Arrow Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_Arrow>(); }
    }

    public void ArrowThing(int id, EFaceTo face, float dx, float dy)
    {
        // Passing a null UI target makes OnUpdate follow the thing id.
        Point(null, id, face, new Vector2(dx, dy));
    }

    public void ArrowUI(GObject obj, EFaceTo face)
    {
        // The thing id is 0 and there is no offset; only the UI object drives placement.
        Point(obj, 0, face, Vector2.zero);
    }

    public void ArrowUI(GObject obj, int face)
    {
        ArrowUI(obj, (EFaceTo)face);
    }

    private void Point(GObject obj, int id, EFaceTo face, Vector2 offset)
    {
        target = obj;
        thingId = id;
        this.face = face;
        this.offset = offset;
        ShowOrUpdate();
        // The controller page index is the EFaceTo value cast to int, so the controller's pages
        // must follow the enum order.
        UIInfo.m_dir.selectedIndex = (int)face;
        OnUpdate();
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_Arrow.CreateInstance();
        contentPane = UIInfo;
        touchable = false;
    }

    protected override void OnUpdate()
    {
        Vector2 pos;
        float w = 0f;
        float h = 0f;
        if (target != null)
        {
            // Converts the target's top-left corner into root-local coordinates. The target's size
            // is scaled by its global scale relative to the root's scale, so w and h are in root
            // units.
            pos = GRoot.inst.GlobalToLocal(target.LocalToGlobal(Vector2.zero));
            Vector2 scale = target.GetGlobleScale() / GRoot.inst.GetGlobleScale().x;
            w = target.width * scale.x;
            h = target.height * scale.y;
        }
        else
        {
            Thing t = ThingMgr.Instance.FindThingByID(thingId);
            if (t == null || MapCamera.Instance == null)
            {
                // If the thing or the camera is missing, the arrow stays at its last position.
                return;
            }
            Vector3 sp = MapCamera.Instance.MainCamera.WorldToScreenPoint(t.ViewPos);
            // Screen y is flipped because Unity screen coordinates grow upward while UI
            // coordinates grow downward. A thing target has zero width and height, so the arrow is
            // placed against a single point.
            pos = GRoot.inst.GlobalToLocal(new Vector2(sp.x, Screen.height - sp.y));
        }
        switch (face)
        {
            case EFaceTo.Top:
                // Centres the arrow horizontally over the target and puts it one arrow height
                // above; for example, w 100 and an arrow width of 40 give an x shift of 30.
                pos += new Vector2(w / 2f - width / 2f, -height);
                break;
            case EFaceTo.Bottom:
                pos += new Vector2(w / 2f - width / 2f, h);
                break;
            default:
                // Every other side places the arrow to the left of the target, centred vertically.
                pos += new Vector2(-width, h / 2f - height / 2f);
                break;
        }
        xy = pos + offset;
    }
}
