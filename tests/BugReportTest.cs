/*
 * Runs end-to-end tests of the in-game bug report. Send opens the report window from the main
 * menu's fourth child and presses OK on an empty form, expecting a message. It then fills the
 * form, presses OK again, waits for the submitted message and returns the single folder the
 * reporter added to its outbox. The first test reads that folder's report.json, unpacks the 7z
 * save it holds and checks that play keeps advancing. The second starts a hardcore game and saves
 * it, sends a report, then loads the hardcore save from the menu to check that it still works.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using SevenZip;
using Unity.Cloud.BugReporting.Plugin;
using XiaWorld;
using XiaWorld.UI.InGame;
using Xunit;

public class BugReportTest
{
    /// <summary>The game menu's bug button, the form filled, OK; the folder of the report that went out.</summary>
    static string Send()
    {
        ((UI_Wnd_GameMain)Wnd_GameMain.Instance.contentPane).m_MainMenu.GetChildAt(3).onClick.Call();
        // The window is taken only after the menu click has shown it; the first OK is pressed on
        // empty fields, so the title check must answer with a message and keep the window open.
        UI_Wnd_Bug ui = (UI_Wnd_Bug)Wnd_Bug.Instance.contentPane;
        ui.m_ok.onClick.Call();
        Assert.NotNull(GameRun.Msg("请输入标题"));

        // The outbox folders present before sending are listed so that the new report can be found
        // by difference; Single below fails if sending added no folder or more than one.
        string outbox = Path.GetFullPath(UnityBugReporting.OutboxFolder);
        string[] sent = Directory.Exists(outbox) ? Directory.GetDirectories(outbox) : new string[0];
        ui.m_title.text = "卡住了";
        ui.m_desc.text = "弟子不动";
        ui.m_contact.text = "me@example.com";
        ui.m_ok.onClick.Call();
        // Waits, with a limit of 600, for the submitted message; the window must be closed by
        // then.
        GameRun.Until(() => GameRun.Msg("错误报告已提交") != null, 600);
        Assert.False(Wnd_Bug.Instance.isShowing);
        return Directory.GetDirectories(outbox).Except(sent).Single();
    }

    [Fact]
    public void BugReportGoesOutWithThePackedSaveAndPlayResumes()
    {
        GameRun.NewGame("8");
        string dir = Send();
        JsonElement report = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "report.json"))).RootElement;
        string Values(string list) => string.Join(";", report.GetProperty(list).EnumerateArray().Select(v => v.GetProperty("Name").GetString() + "=" + v.GetProperty("Value").GetString()));
        Assert.Equal("卡住了", report.GetProperty("Summary").GetString());
        // The dimensions are joined in report order with ";", so the pattern fixes that order: a
        // version ending in ".1.0", an empty GameKey and the contact typed into the form.
        Assert.Matches(@"^Platform\.Version=\w+\.1\.0;Platform\.GameKey=;Contacts=me@example\.com$", Values("Dimensions"));
        Assert.Equal("Description=弟子不动", Values("Fields"));
        Assert.Equal(100, report.GetProperty("Screenshots")[0].GetProperty("Width").GetInt32());
        // The packed save is unpacked beside it, and the text it yields must start with the save
        // header.
        SevenZipHelper.Unzip(Path.Combine(dir, "SaveFile.7z"), Path.Combine(dir, "SaveFile.save"));
        Assert.StartsWith("#{\"V\":1.0,\"M\":0}", File.ReadAllText(Path.Combine(dir, "SaveFile.save")));
        // Packing the save for the report must leave no "_Bug" file behind in the saves folder.
        Assert.Empty(Directory.GetFiles("saves", "_Bug.*"));

        // Play must resume after the report: five more frames must raise the world's frame count.
        int frame = World.Instance.FrameCount;
        GameRun.Frames(5);
        Assert.True(World.Instance.FrameCount > frame);
    }

    [Fact]
    public void AHardcoreGamesReportPacksItsOwnSaveAndLeavesTheHardcoreSaveUsable()
    {
        GameRun.NewGame("8", mode: g_emGameMode.HardCore);
        MainManager.Instance.DoSave("ignored");
        // The save must finish before reporting, so that the report packs its own copy while the
        // hardcore save on disk stays loadable.
        GameRun.Until(() => GameRun.Msg("存档完毕") != null, 300);
        Assert.True(File.Exists(Path.Combine(Send(), "SaveFile.7z")));
        SaveLoadTest.LoadFromMenu(GameWatch.Instance.LoadFile);
        Assert.Equal(g_emGameMode.HardCore, World.Instance.GameMode);
        // After the reload, this message must not be shown.
        Assert.Null(GameRun.Msg("逆转因果"));
    }
}
