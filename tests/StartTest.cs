/*
 * Launches the MainMenu scene with and without the "-st" argument, then checks the result after a
 * few frames: either the menu is shown in ST mode or a quit is requested.
 */
using FairyGUI;
using UnityEngine;
using Xunit;

public class StartTest
{
    [Fact]
    public void PlayerStartsTheMainMenuWithThePlatformSwitch()
    {
        GameRun.Start("MainMenu", "-st");
        GameRun.Frames(5);
        Assert.False(EngineLoop.QuitRequested);
        Assert.NotNull(Wnd_MainMenu.Instance);
        Assert.True(Wnd_MainMenu.Instance.isShowing);
        Assert.Equal(GameWatch.GMode.ST, GameWatch.Instance.gmod);
    }

    [Fact]
    public void WithoutThePlatformSwitchTheGameQuits()
    {
        GameRun.Start("MainMenu");
        GameRun.Frames(3);
        Assert.True(EngineLoop.QuitRequested);
    }
}
