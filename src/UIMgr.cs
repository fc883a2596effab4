using System;
using System.Collections.Generic;
using FairyGUI;
using XiaWorld.UI.InGame;

/// <summary>
/// Windows opened by name (package, component) rather than by type: OpenDynmicWnd makes and shows
/// the one registered for the name (once), CloseUI hides and disposes it.
/// </summary>
public static class UIMgr
{
    private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>
    {
        { "worldlayer", typeof(UI_WorldLayer) }
    };

    private static readonly Dictionary<string, Window> Opened = new Dictionary<string, Window>();

    public static Window OpenDynmicWnd(string pkg, string name)
    {
        string key = pkg + "/" + name;
        Window wnd;
        if (!Opened.TryGetValue(key, out wnd))
        {
            wnd = (Window)Activator.CreateInstance(Types[name]);
            Opened[key] = wnd;
        }
        wnd.ShowOrUpdate();
        return wnd;
    }

    public static void CloseUI(string pkg, string name)
    {
        Window wnd;
        if (Opened.TryGetValue(pkg + "/" + name, out wnd))
        {
            Opened.Remove(pkg + "/" + name);
            wnd.Dispose();
        }
    }
}
