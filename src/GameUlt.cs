using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using rail;
using UnityEngine;
using XiaWorld;

/// <summary>
/// Small helpers the game's files share.
/// </summary>
public static class GameUlt
{
    static readonly string BigNums = "零壹贰叁肆伍陆柒捌玖";

    /// <summary>
    /// One digit (0-9) as its capital Chinese numeral.
    /// </summary>
    public static string Num2BigString(int n)
    {
        return BigNums[Math.Abs(n) % 10].ToString();
    }

    /// <summary>
    /// Every digit of a number as capital Chinese numerals (1203 gives 壹贰零叁).
    /// </summary>
    public static string Nums2BigString(int n)
    {
        var sb = new StringBuilder();
        foreach (char c in Math.Abs(n).ToString())
            sb.Append(BigNums[c - '0']);
        return sb.ToString();
    }

    /// <summary>
    /// True when the text holds a banned word (the platform SDK's dirty-word filter).
    /// </summary>
    public static bool WordCheck(string s)
    {
        var result = new RailDirtyWordsCheckResult();
        rail_api.RailFactory().RailUtils().DirtyWordsFilter(s, true, result);
        return result.dirty_type != EnumRailDirtyWordsType.kRailDirtyWordsNone;
    }

    public static SaveMgr.SaveHead GetFileHead(string path)
    {
        return SaveMgr.ReadHead(path);
    }

    /// <summary>
    /// "RRGGBB", for FairyGUI's [color=#...].
    /// </summary>
    public static string Color2HtmlString(Color c)
    {
        return string.Format("{0:X2}{1:X2}{2:X2}", (int)(Mathf.Clamp01(c.r) * 255 + 0.5f), (int)(Mathf.Clamp01(c.g) * 255 + 0.5f), (int)(Mathf.Clamp01(c.b) * 255 + 0.5f));
    }

    /// <summary>
    /// A chance (0-1) as a percentage, "51.2%".
    /// </summary>
    public static string GetRateString(float rate)
    {
        return string.Format("{0:0.#}%", Mathf.Clamp01(rate) * 100f);
    }

    /// <summary>
    /// Copies every [JsonProperty] field and writable property of type (and its bases) from src
    /// to dst: what a save keeps of the object.
    /// </summary>
    public static void CopyJsonProperty(Type type, object src, object dst)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(flags))
            {
                if (f.IsDefined(typeof(JsonPropertyAttribute), true))
                    f.SetValue(dst, f.GetValue(src));
            }
            foreach (PropertyInfo p in t.GetProperties(flags))
            {
                if (p.IsDefined(typeof(JsonPropertyAttribute), true) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                    p.SetValue(dst, p.GetValue(src));
            }
        }
    }

    /// <summary>
    /// The values of cells 0 to count - 1 as runs, the save form of a grid: a value, then how
    /// many cells in a row have it.
    /// </summary>
    public static List<int> ToRuns(int count, Func<int, int> value)
    {
        var runs = new List<int>();
        for (int k = 0; k < count; k++)
        {
            int v = value(k);
            if (runs.Count > 0 && runs[runs.Count - 2] == v)
            {
                runs[runs.Count - 1]++;
            }
            else
            {
                runs.Add(v);
                runs.Add(1);
            }
        }
        return runs;
    }

    /// <summary>The cells back from runs: set(cell, value) for each cell in order.</summary>
    public static void FromRuns(List<int> runs, Action<int, int> set)
    {
        int k = 0;
        for (int i = 0; i + 1 < runs.Count; i += 2)
        {
            for (int n = 0; n < runs[i + 1]; n++)
            {
                set(k++, runs[i]);
            }
        }
    }
}
