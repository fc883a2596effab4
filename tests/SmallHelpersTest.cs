/*
 * Covers small components outside the main flow: WegameTest's word filter and event handlers with
 * the platform not running, and XMLTest's zip round trip. It also covers TestLine's curve, the
 * picture message window and ElementMapData's per-tile element counts. Logged captures console
 * output so tests can check what was written.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using FairyGUI;
using rail;
using UnityEngine;
using XiaWorld;
using Xunit;

// uiTest has no test: its Start is empty, so it does nothing as written.
public class SmallHelpersTest
{
    // Runs the action with the console (where Debug and KLog write) captured.
    static string Logged(Action act)
    {
        TextWriter o = Console.Out, e = Console.Error;
        var w = new StringWriter();
        Console.SetOut(w);
        Console.SetError(w);
        try
        {
            act();
        }
        finally
        {
            // Restoring in finally keeps a failing action from leaving the console redirected for
            // later tests.
            Console.SetOut(o);
            Console.SetError(e);
        }
        return w.ToString();
    }

    [Fact]
    public void WegameTestWithThePlatformNotRunning()
    {
        GameRun.Start("MainMenu", "-st");
        var test = new GameObject("WegameTest", typeof(WegameTest)).GetComponent<WegameTest>();
        // Two frames let the component's Start run before any button is pressed.
        GameRun.Frames(2);
        // "222" logs the filter's answers; "111" does nothing, as Start made no achievement object.
        string words = Logged(() => { GUILayout.Press("222"); GameRun.Frames(1); });
        // The expected text is built from WordCheck itself, so this checks that both answers are
        // logged in order, not what they are.
        Assert.Contains(WegameTest.WordCheck("江泽民") + "\n" + WegameTest.WordCheck("123") + "\n", words);
        Assert.DoesNotContain("NullReferenceException", Logged(() => { GUILayout.Press("111"); GameRun.Frames(1); }));

        Assert.False(WegameTest.WordCheck("oh shit"));
        Assert.True(WegameTest.WordCheck("123"));

        Assert.Contains("kRAILEventSystemStateChanged", Logged(() => test.OnSystemStateChanged(RAILEventID.kRAILEventSystemStateChanged, null)));
        // With null data, the achievement handler logs the event ID and then throws; Logged still
        // returns what was written.
        string got = Logged(() => Assert.Throws<NullReferenceException>(() => test.OnPlayerAchievementReceived(RAILEventID.KRAILAchievementPlayerAsyncRequestAchievementReceived, null)));
        Assert.Contains("KRAILAchievementPlayerAsyncRequestAchievementReceived", got);
    }

    [Fact]
    public void XMLTestZipsAndUnzipsTheSameBytes()
    {
        Directory.CreateDirectory("d:");
        // 200 repeated lines compress well, so the zipped aa.txt must be smaller and the unzipped
        // aa2.txt byte-equal.
        byte[] text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("a line of text\n", 200)));
        File.WriteAllBytes("d:/a.txt", text);
        File.Delete("d:/aa2.txt");
        GameRun.Start("MainMenu", "-st");
        new GameObject("XMLTest", typeof(XMLTest));
        GameRun.Frames(1);
        Assert.True(new FileInfo("d:/aa.txt").Length < text.Length);
        Assert.Equal(text, File.ReadAllBytes("d:/aa2.txt"));
        Directory.Delete("d:", true);
    }

    [Fact]
    public void TestLineDrawsItsBezierEachFrame()
    {
        GameRun.Start("MainMenu", "-st");
        var go = new GameObject("TestLine");
        LineRenderer lr = go.AddComponent<LineRenderer>();
        TestLine line = go.AddComponent<TestLine>();
        line.lr = lr;
        line.start = new GameObject("start");
        line.target = new GameObject("target");
        line.next = new GameObject("next");
        line.target.transform.position = new Vector3(10, 0, 0);
        line.next.transform.position = new Vector3(0, 10, 0);
        GameRun.Frames(1);
        // One frame draws 20 points, from start at the origin to target.
        Assert.Equal(20, lr.positionCount);
        Assert.Equal(Vector3.zero, lr.GetPosition(0));
        Assert.Equal(new Vector3(10, 0, 0), lr.GetPosition(19));
        // The curve bows out toward next.
        Assert.InRange(lr.GetPosition(6).y, 1f, 10f);

        // The curve is rebuilt every frame, so a moved target shows up in the next one.
        line.target.transform.position = new Vector3(4, -3, 0);
        GameRun.Frames(1);
        Assert.Equal(new Vector3(4, -3, 0), lr.GetPosition(19));
    }

    [Fact]
    public void PicMsgShowsFullScreenAndHidesOnAClick()
    {
        GameRun.Start("MainMenu", "-st");
        GameRun.Frames(3);
        Wnd_PicMsg.Instance.Show();
        Assert.True(Wnd_PicMsg.Instance.isShowing);
        Assert.Equal(GRoot.inst.width, Wnd_PicMsg.Instance.width);
        Assert.Equal(GRoot.inst.height, Wnd_PicMsg.Instance.height);
        Wnd_PicMsg.Instance.contentPane.onClick.Call();
        Assert.False(Wnd_PicMsg.Instance.isShowing);
    }

    [Fact]
    public void ElementMapDataCountsElementsPerTileAsAMask()
    {
        // GridMgr must be set up at size 16 before ElementMapData of the same size is built.
        GridMgr.Inst.Init(16);
        var data = new ElementMapData(16);
        Assert.Equal(0, data.GetElement(20));
        data.SetElement(20, g_emElementKind.Huo);
        data.SetElement(20, g_emElementKind.Huo);
        data.SetElement(20, g_emElementKind.Jin);
        int mask = data.GetElement(20);
        // Huo is counted twice but sets one bit, so the mask is 18, bits 4 and 1.
        Assert.Equal((1 << 4) | (1 << 1), mask);
        Assert.True(data.CheckElement(mask, g_emElementKind.Huo));
        Assert.False(data.CheckElement(mask, g_emElementKind.Shui));
        Assert.Equal(0, data.GetElement(21));

        // A kind stays while any of its count is left.
        data.RemoveElement(20, g_emElementKind.Huo);
        Assert.True(data.CheckElement(data.GetElement(20), g_emElementKind.Huo));
        // The second removal empties Huo's count and clears its bit. Removing from an empty tile
        // leaves 0 and raises nothing.
        data.RemoveElement(20, g_emElementKind.Huo);
        Assert.Equal(1 << 1, data.GetElement(20));
        data.RemoveElement(21, g_emElementKind.Tu);
        Assert.Equal(0, data.GetElement(21));
    }
}
