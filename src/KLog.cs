using System;
using System.Collections.Generic;
using System.IO;
using XiaWorld;

/// <summary>
/// The game's log: lines at or above the console level go to the console, lines at or above the
/// file level to logs/&lt;name&gt;.log (kept in a buffer, written out by Update and UnInitialize).
/// Before SimpleInit every line goes to the console.
/// </summary>
public static class KLog
{
    static bool s_Console = true;
    static KLogLevel s_ConsoleLevel = KLogLevel.Debug;
    static KLogLevel s_FileLevel = KLogLevel.Error;
    static bool s_Stamp;
    static string s_Path;
    static readonly List<string> s_Buffer = new List<string>();

    public static void SimpleInit(string name, string dir, bool console, KLogLevel consoleLevel, bool file, KLogLevel fileLevel, bool stamp)
    {
        UnInitialize();
        s_Console = console;
        s_ConsoleLevel = consoleLevel;
        s_FileLevel = fileLevel;
        s_Stamp = stamp;
        s_Path = file ? GFileUtil.LocateFile(dir + "/" + name + ".log") : null;
    }

    public static void Log(KLogLevel level, string text)
    {
        string line = s_Stamp ? string.Format("[{0:HH:mm:ss.fff}][{1}] {2}", DateTime.Now, level, text) : string.Format("[{0}] {1}", level, text);
        if (s_Console && level >= s_ConsoleLevel)
        {
            if (level >= KLogLevel.Error)
                UnityEngine.Debug.LogError(line);
            else
                UnityEngine.Debug.Log(line);
        }
        if (s_Path != null && level >= s_FileLevel)
        {
            lock (s_Buffer)
            {
                s_Buffer.Add(line);
            }
        }
    }

    public static void Dbg(string fmt, params object[] args)
    {
        Log(KLogLevel.Debug, Format(fmt, args));
    }

    public static void Err(string fmt, params object[] args)
    {
        Log(KLogLevel.Error, Format(fmt, args));
    }

    /// <summary>
    /// Writes the buffered lines to the log file.
    /// </summary>
    public static void Update()
    {
        if (s_Path == null)
            return;
        lock (s_Buffer)
        {
            if (s_Buffer.Count == 0)
                return;
            File.AppendAllLines(s_Path, s_Buffer);
            s_Buffer.Clear();
        }
    }

    public static void UnInitialize()
    {
        Update();
        s_Path = null;
        s_Console = true;
        s_ConsoleLevel = KLogLevel.Debug;
    }

    static string Format(string fmt, object[] args)
    {
        return args == null || args.Length == 0 ? fmt : string.Format(fmt, args);
    }
}
