/*
 * Runs the game in paint mode and walks the certificate page. Entering a name and sex builds a
 * disciple and fills the page's text and charts. It also captures a PNG named after the disciple
 * and logs an open or print command to paint.log. Field reads private fields by reflection, Enter
 * drives the input window and WaitLog polls the log file. The same name entered twice must give a
 * new NPC with the same base stats.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;
using Xunit;

public class PaintPageTest
{
    static T Field<T>(string name)
    {
        // GetField returns null for an unknown name, so a renamed field fails here with a
        // NullReferenceException.
        return (T)typeof(Wnd_PaintPage).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Wnd_PaintPage.Instance);
    }

    // The player enters a name and sex in Wnd_InputNpc, opened by the page's m_n13.
    static void Enter(UI_Wnd_PaintPage page, string family, string given)
    {
        page.m_n13.onClick.Call();
        var input = (UI_Wnd_InputNpc)Wnd_InputNpc.Instance.contentPane;
        Assert.True(Wnd_InputNpc.Instance.isShowing);
        input.m_first.text = family;
        input.m_last.text = given;
        // Option 1 selects female, which the test then checks on the NPC.
        input.m_sex.UserSelect(1);
        input.m_ok.onClick.Call();
    }

    static string WaitLog(string line)
    {
        // Polls up to 100 times, 50 ms apart, about five seconds in all, then returns the whole
        // log, or an empty string if no log exists.
        for (int i = 0; i < 100 && !(File.Exists("paint.log") && File.ReadAllText("paint.log").Contains(line)); i++)
        {
            System.Threading.Thread.Sleep(50);
        }
        return File.Exists("paint.log") ? File.ReadAllText("paint.log") : "";
    }

    [Fact]
    public void CertificateIsFilledCapturedAndOpenedThenPrintedInPaint()
    {
        File.Delete("paint.log");
        GameRun.NewGame("1", 0, paint: true);
        GameRun.Frames(2);
        var page = (UI_Wnd_PaintPage)Wnd_PaintPage.Instance.contentPane;
        Assert.True(Wnd_PaintPage.Instance.isShowing);
        Assert.False(Wnd_GameMain.Instance.isShowing);
        Assert.False(MapCamera.Instance.MainCamera.enabled);

        Enter(page, "李", "青莲");
        var npc = Field<Npc>("npc");
        Assert.Equal("李青莲", npc.GetName());
        Assert.Equal(g_emNpcSex.Female, npc.Sex);
        Assert.Equal("李青莲", page.m_name.text);
        Assert.Equal("人类(女性)", page.m_sex.text);
        Assert.InRange(page.m_n4.numChildren, 1, 4);
        Assert.NotEmpty(page.m_n8.text);
        // m_n35 is checked together with the MID pref; a second entry changes the text below.
        Assert.Equal("零贰玖壹零零零", page.m_n35.text);
        Assert.Equal(291001, PlayerPrefs.GetInt("MID", 0));
        // The charts: the technique's needs (sixth axis fixed) and the disciple's stats (+2 each).
        Assert.Equal(0.1f, Field<StarofDavid>("SoDObjUnder").values[5]);
        float[] stats = Field<StarofDavid>("SoDObjNpc").values;
        for (int i = 0; i < 5; i++)
        {
            // Each of the first five stats is divided by 10 and clamped to 0..1, e.g. 7 gives 0.7
            // and 12 gives 1.
            Assert.Equal(Mathf.Clamp01(npc.PropertyMgr.BaseData.GetValue((g_emNpcBasePropertyType)i) / 10f), stats[i], 4);
        }

        string file = "李青莲Female.png";
        File.Delete(file);
        GameRun.Until(() => page.m_n31.visible, 10);
        byte[] png = File.ReadAllBytes(file);
        // The first eight bytes are the PNG signature. Width and height are the big-endian ints at
        // bytes 16 to 23, inside IHDR.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[..8]);
        // IHDR: the 1024x721 rect scaled to the 1920-wide screen.
        Assert.Equal(1365, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
        Assert.Equal(961, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
        Assert.Contains("open " + file, WaitLog("open " + file));

        // The same name again makes the same disciple; m_n32 checked prints the picture.
        float[] before = (float[])npc.PropertyMgr.BaseData.Values.Clone();
        // Checking m_n32 before entering makes the page log a print command for the picture.
        page.m_n32.selected = true;
        Enter(page, "李", "青莲");
        Assert.NotSame(npc, Field<Npc>("npc"));
        Assert.Equal(before, Field<Npc>("npc").PropertyMgr.BaseData.Values);
        Assert.Equal("零贰玖壹零零壹", page.m_n35.text);
        GameRun.Frames(5);
        Assert.Contains("print " + file, WaitLog("print " + file));
        File.Delete(file);
        // A name with a slash still makes one picture in the working folder.
        Enter(page, "李", "青/莲");
        GameRun.Until(() => page.m_n31.visible, 10);
        Assert.True(File.Exists(file));
        File.Delete(file);
        File.Delete("paint.log");
    }
}
