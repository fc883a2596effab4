/*
 * Controls the map camera rig, reachable through Instance. It keeps its cameras off until
 * OpenCameras and can jump or tween to a grid key or point. Each LateUpdate it eases towards a
 * locked thing, clamps the rig to the map, and maps MainCamera's orthographic size to the audio
 * listener's distance and three mixer parameters. OnPostRender draws a drag rectangle from
 * DrawRectBegin to the mouse.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using XiaWorld;

public class MapCamera : MonoBehaviour
{
    private Thing lockthing;
    private Vector3 lockvelocity;
    private Camera[] cameras;
    public Color RectColor = Color.green;
    public Material RectMat;
    /// <summary>
    /// Screen-pixel corner where a drag rectangle starts; null hides the rectangle.
    /// </summary>
    public Vector3? DrawRectBegin = null;

    public Camera MainCamera;

    public Transform Listener;

    public static MapCamera Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        // Includes any camera on this object as well as its children; all stay disabled until
        // OpenCameras.
        cameras = GetComponentsInChildren<Camera>();
        foreach (var item in cameras)
        {
            item.enabled = false;
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void OpenCameras()
    {
        foreach (var item in cameras)
        {
            item.enabled = true;
        }

        if (World.Instance != null)
        {
            // Starts the view over the grid returned by RandomBronGrid, keeping the rig's current
            // z.
            var pos = World.Instance.Key2Position(World.Instance.map.RandomBronGrid());
            pos.z = this.transform.position.z;
            this.transform.position = pos;
        }
    }

    public void CloseCamaeras()
    {
        foreach (var item in cameras)
        {
            item.enabled = false;
        }
    }

    public void LookKey(int key)
    {
        Vector3 pos = WorldMgr.Instance.curWorld.Key2Position(key);
        LookPos(pos);
    }

    public void LookPos(Vector3 pos)
    {
        pos.z = transform.position.z;
        transform.position = pos;
        FixPos();
    }

    /// <summary>
    /// Default durations follow the size of the change. The move takes distance / 40, so 80 units
    /// take 2 seconds, and the zoom takes the size difference / 6, so 6 to 18 takes 2 seconds. Zoom
    /// runs alongside the move; the coroutine waits for the move, then for any zoom still running.
    /// </summary>
    public IEnumerator MoveCamera(int key, float size = 0, float moveD = 0, float sizeD = 0)
    {
        var pos = WorldMgr.Instance.curWorld.Key2Position(key);
        // The rig sits at z -300, the same depth FixPos enforces.
        pos.z = -300;

        Tween cameratween = null;
        if (size > 0)
        {
            cameratween = MainCamera.DOOrthoSize(size, sizeD > 0 ? sizeD : Mathf.Abs(MainCamera.orthographicSize - size) / 6);
        }

        yield return transform.DOMove(pos, moveD > 0 ? moveD : Vector3.Distance(transform.position, pos) / 40).WaitForCompletion();

        if (cameratween != null)
            yield return cameratween.WaitForCompletion();
    }

    public IEnumerator MoveCamera(Vector3 tpos, float size = 0, float moveD = 0, float sizeD = 0)
    {
        tpos.z = transform.position.z;
        tpos.z = -300;

        Tween cameratween = null;
        if (size > 0)
        {
            // This overload eases both tweens with InOutCubic.
            cameratween = MainCamera.DOOrthoSize(size, sizeD > 0 ? sizeD : Mathf.Abs(MainCamera.orthographicSize - size) / 6).SetEase(Ease.InOutCubic);
        }

        yield return transform.DOMove(tpos, moveD > 0 ? moveD : Vector3.Distance(transform.position, tpos) / 40).SetEase(Ease.InOutCubic).WaitForCompletion();

        if (cameratween != null)
            yield return cameratween.WaitForCompletion();
    }

    public IEnumerator MoveCameraSize(float v)
    {
        yield return MainCamera.DOOrthoSize(v, Mathf.Abs(MainCamera.orthographicSize - v) / 6).WaitForCompletion();
    }

    public void LockAtThing(Thing t)
    {
        // Pass null to stop following; LateUpdate also ignores a thing that is no longer valid.
        lockthing = t;
    }

    // Start is called before the first frame update
    private void Start()
    {
    }

    public bool InScreen(Vector3 pos)
    {
        pos = MainCamera.WorldToViewportPoint(pos);
        // Accepts points up to 20% of the view beyond each edge, so slightly off-screen points
        // still count.
        return pos.x >= -0.2f && pos.x <= 1.2f && pos.y >= -0.2f && pos.y <= 1.2f;
    }

    /// <summary>
    /// Keeps the camera centre between the tilemap origin and origin plus map Size on each axis, so
    /// up to half a view of off-map area can show. Example: with origin 0, Size 100 and half width
    /// 10, once the right view edge reaches 110 the centre is set to 100.
    /// </summary>
    private void FixPos()
    {
        var pos = transform.position;
        var left = MainCamera.ViewportToWorldPoint(new Vector3(0, 0));
        var right = MainCamera.ViewportToWorldPoint(new Vector3(1, 1));
        var xSize = (right.x - left.x) / 2;
        var ySize = (right.y - left.y) / 2;

        var map = WorldMgr.Instance.curWorld.map;
        var offset = new Vector2(xSize, ySize);
        if (right.x >= MapRender.Instance.Tilemaps.transform.position.x + map.Size + offset.x)
        {
            pos.x = MapRender.Instance.Tilemaps.transform.position.x + map.Size + offset.x - xSize;
        }
        else if (left.x < MapRender.Instance.Tilemaps.transform.position.x - offset.x)
        {
            pos.x = MapRender.Instance.Tilemaps.transform.position.x + xSize - offset.x;
        }

        if (right.y >= MapRender.Instance.Tilemaps.transform.position.y + map.Size + offset.y)
        {
            pos.y = MapRender.Instance.Tilemaps.transform.position.y + map.Size + offset.y - ySize;
        }
        else if (left.y < MapRender.Instance.Tilemaps.transform.position.y - offset.y)
        {
            pos.y = MapRender.Instance.Tilemaps.transform.position.y + ySize - offset.y;
        }

        pos.z = -300;
        transform.position = pos;
    }

    private void LateUpdate()
    {
        if (World.Instance == null || World.Instance.IsStart == false || WorldMgr.Instance == null || WorldMgr.Instance.curWorld == null) return;
        if (lockthing != null && lockthing.IsValid)
        {
            var viewpos = lockthing.Pos;
            var orgpos = this.transform.position;
            viewpos.z = orgpos.z;
            // The smooth time scales with frame time; at 60 fps it is about 0.083 seconds.
            this.transform.position = Vector3.SmoothDamp(this.transform.position, viewpos, ref lockvelocity, 5f * Time.deltaTime);
        }

        // Runs after the follow step so a locked thing cannot pull the view off the map.
        FixPos();

        // Size 6 gives mix 0 and 20 gives 1, and Mathf.Lerp clamps, so sizes outside that range
        // hold the end values. Size 13 gives 0.5: listener z 245, UnderPitch 0.65, Under2Volume
        // -37.5, UnderVolume -7.5.
        var mix = (MainCamera.orthographicSize - 6f) / 14f;

        var listenpos = Mathf.Lerp(290f, 200f, mix);
        Listener.localPosition = new Vector3(0, 0, listenpos);

        GameWatch.Instance.AudioMixer.SetFloat("UnderPitch", Mathf.Lerp(1, 0.3f, mix));
        GameWatch.Instance.AudioMixer.SetFloat("Under2Volume", Mathf.Lerp(-25, -50, mix));
        GameWatch.Instance.AudioMixer.SetFloat("UnderVolume", Mathf.Lerp(-10, -5, mix));
    }

    private void OnPostRender()
    {
        if (DrawRectBegin.HasValue)
        {
            var begin = DrawRectBegin.Value;
            // GL.LoadPixelMatrix below makes both corners screen pixels, matching
            // Input.mousePosition.
            var end = Input.mousePosition;
            if (!RectMat) return;
            GL.PushMatrix();
            RectMat.SetPass(0);
            GL.LoadPixelMatrix();
            GL.Begin(GL.QUADS);
            GL.Color(new Color(RectColor.r, RectColor.g, RectColor.b, 0.2f));
            GL.Vertex3(begin.x, begin.y, 0);
            GL.Vertex3(end.x, begin.y, 0);
            GL.Vertex3(end.x, end.y, 0);
            GL.Vertex3(begin.x, end.y, 0);
            GL.End();

            // GL.LINES takes vertices in pairs, so these eight vertices draw the four edges.
            GL.Begin(GL.LINES);
            GL.Color(RectColor);
            GL.Vertex3(begin.x, begin.y, 0);
            GL.Vertex3(end.x, begin.y, 0);
            GL.Vertex3(end.x, begin.y, 0);
            GL.Vertex3(end.x, end.y, 0);
            GL.Vertex3(end.x, end.y, 0);
            GL.Vertex3(begin.x, end.y, 0);
            GL.Vertex3(begin.x, end.y, 0);
            GL.Vertex3(begin.x, begin.y, 0);
            GL.End();
            GL.PopMatrix();
        }
    }
}
