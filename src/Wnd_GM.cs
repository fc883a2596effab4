using System.Collections.Generic;
using XiaWorld;

/// <summary>
/// The debug panel (F12 in GameMain's DebugMode): the picked rows are the GameMain debug switches
/// that are on; OK sets them.
/// </summary>
public class Wnd_GM : Wnd_SelectBase
{
    private static readonly string[] Flags = { "QuickBuild", "QuickWork", "NoNeed", "NoMonster", "AllGod", "NoEvent" };

    public static Wnd_GM Instance { get; private set; }

    public static void Open()
    {
        if (Instance == null)
        {
            Instance = new Wnd_GM();
        }
        List<int> on = new List<int>();
        for (int i = 0; i < Flags.Length; i++)
        {
            if ((bool)typeof(GameMain).GetField(Flags[i]).GetValue(GameMain.Instance))
            {
                on.Add(i);
            }
        }
        Instance.Fill("GM", Flags, 0, Flags.Length, on);
    }

    protected override void OnOK(List<int> selected)
    {
        for (int i = 0; i < Flags.Length; i++)
        {
            typeof(GameMain).GetField(Flags[i]).SetValue(GameMain.Instance, selected.Contains(i));
        }
    }

    public override void Dispose()
    {
        Instance = null;
        base.Dispose();
    }
}
