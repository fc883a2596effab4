using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/// <summary>
/// The game's GLoader: pictures named by a path are loaded from Resources once and kept, as the
/// same icons are shown many times (a missing or destroyed one is looked up again).
/// </summary>
public class GMyLoader : GLoader
{
    private static readonly Dictionary<string, Texture> Cache = new Dictionary<string, Texture>();

    protected override void LoadExternal()
    {
        Texture tex;
        if (!Cache.TryGetValue(url, out tex) || tex == null)
        {
            tex = Resources.Load<Texture>(url);
            Cache[url] = tex;
        }
        texture = tex;
    }
}
