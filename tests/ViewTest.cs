using System.Linq;
using UnityEngine;
using XiaWorld;
using Xunit;

public class ViewTest
{
    [Fact]
    public void CameraLinesLightsAndThePoolFollowTheWorld()
    {
        GameRun.NewGame("Taiyi", 0);
        MapCamera cam = MapCamera.Instance;
        World w = World.Instance;
        Map map = w.map;
        // The teacher's talk ends with the camera let go.
        GameRun.Until(() => Wnd_TalkPanel.Instance.isShowing, 2000);
        Wnd_TalkPanel.Instance.contentPane.GetChild("n3").onClick.Call();
        GameRun.Frames(200);

        // Looking at a cell centres it; looking off the map stops at the map's edge.
        Vector3 centre = w.Key2Position(map.BornCenter);
        cam.LookKey(map.BornCenter);
        Assert.Equal(centre.x, cam.transform.position.x, 3);
        Assert.True(cam.InScreen(centre));
        cam.LookPos(new Vector3(-40f, 500f, 0f));
        Assert.Equal(new Vector3(-0.5f, 95.5f, -300f), cam.transform.position);
        Assert.False(cam.InScreen(centre));
        // A locked thing is followed each frame.
        Npc npc = map.Things.GetPlayerActiveNpcs()[0];
        cam.LockAtThing(npc);
        GameRun.Frames(120);
        Assert.True(((Vector2)cam.transform.position - (Vector2)npc.Pos).magnitude < 0.05f);
        cam.LockAtThing(null);
        // The camera glides to a cell and zooms; zoomed out, the listener moves nearer.
        cam.StartCoroutine(cam.MoveCamera(map.BornSpace[0], 20f));
        GameRun.Frames(300);
        Assert.Equal(20f, cam.MainCamera.orthographicSize);
        Assert.Equal(w.Key2Position(map.BornSpace[0]).x, cam.transform.position.x, 2);
        Assert.Equal(200f, cam.Listener.localPosition.z, 2);
        cam.StartCoroutine(cam.MoveCameraSize(6f));
        GameRun.Frames(200);
        Assert.Equal(290f, cam.Listener.localPosition.z, 2);

        // A line from a thing to a target follows both and ends when cleared.
        LineView lines = MapRender.Instance.LineView;
        Thing target = map.Things.GetThingAtGrid(map.BornCenter, g_emThingType.Item);
        lines.SetLineBegin(999, npc);
        lines.LinkTarget(target, 999);
        GameRun.Frames(1);
        LineRenderer line = lines.lines[999];
        Assert.Equal(new[] { npc.Pos, new Vector3(target.ViewPos.x, target.ViewPos.y, npc.Pos.z) }, new[] { line.GetPosition(0), line.GetPosition(1) });
        lines.LinkTarget(new Vector3(3f, 4f, 0f), 999);
        GameRun.Frames(1);
        Assert.Equal(new Vector3(3f, 4f, npc.Pos.z), line.GetPosition(1));
        lines.SetLine(999);
        GameRun.Frames(1);
        Assert.Equal(0, line.positionCount);

        // The ling overlay covers the map, hidden until the ling view opens, masked by the ling texture.
        var ling = MapRender.Instance.GetTilemap(g_emTileMapType.Ling);
        Assert.True(ling.MaxGridX == 95 && !ling.IsVisible);
        Assert.Same(MapRender.Instance.GetLingTex(), ling.Material.GetTexture("_Mask"));
        w.OpenLingView();
        Assert.True(ling.IsVisible);

        // A light takes its alpha from the sunlight where it stands; its glow shows outdoors and
        // both go out when it is switched off.
        var go = new GameObject("Light");
        go.transform.position = npc.Pos;
        var light = go.AddComponent<LightHepler>();
        light.thing = npc;
        light.Globle = go.AddComponent<SpriteRenderer>();
        GameRun.Frames(1);
        float sun = map.GetSunLight(w.Position2GridKey(go.transform.position)) / 3f;
        Assert.Equal(Mathf.Min(1f, sun * 2f), light.Color.a, 3);
        Assert.True(light.Globle.enabled);
        // A flashing light blends from Color1 to Color2 (here at once, so slow is the flash).
        light.Color2 = Color.red;
        light.Flash = 0.0001f;
        GameRun.Frames(1);
        Assert.Equal(0f, light.Color.b, 3);
        go.SetActive(false);
        Assert.True(light.Color.a == 0f && !light.Globle.enabled);

        // A pooled sound goes back to the pool when its clip ends and is handed out again.
        ResourceLoader pool = ResourceLoader.Inst;
        GameWatch.Instance.PlaySound(centre, "Sound/Talk/1");
        GameObject sound = GameObject.Find("Sound/EmptySound|");
        Assert.Equal("CacheObject", sound.tag);
        GameRun.Frames(300);
        Assert.False(sound.activeInHierarchy);
        Assert.Same(sound, pool.NewGameObject("Sound/EmptySound", centre, Quaternion.identity));
        Assert.True(sound.activeInHierarchy && sound.transform.position == centre);
        ResourceLoader.Destroy(go);
        GameRun.Frames(1);
        Assert.True(go == null);
    }
}
