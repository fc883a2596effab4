using System.IO;
using UnityEngine;

/// <summary>
/// Finds the game's files. A path names a file relative to the game root ("Settings/font.txt",
/// "/saves/x.save"): an existing file or folder under Application.dataPath wins (the shipped data);
/// otherwise, and always for what the game writes (saves/, logs/), the path under the current
/// directory is given, with its parent folder created.
/// </summary>
public static class GFileUtil
{
    public static string LocateFile(string path)
    {
        // A full path of an existing folder (a test's temporary file) is taken as it is.
        if (Path.IsPathRooted(path) && Directory.Exists(Path.GetDirectoryName(path)) && Path.GetDirectoryName(path) != "/")
        {
            return path;
        }
        string rel = path.Replace('\\', '/').TrimStart('/');
        string shipped = Path.Combine(Application.dataPath, rel);
        bool written = rel == "saves" || rel == "logs" || rel.StartsWith("saves/") || rel.StartsWith("logs/");
        if (!written && (File.Exists(shipped) || Directory.Exists(shipped)))
        {
            return shipped;
        }
        string local = Path.GetFullPath(rel);
        string dir = Path.GetDirectoryName(local);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        return local;
    }

    /// <summary>
    /// The text of a file, "" when there is none. located: the path may be one LocateFile gave
    /// (GameWatch and TestMainMenu pass its result) and is read as it is if it exists; false (the
    /// defs): it is always located first.
    /// </summary>
    public static string ReadTXT(string path, bool located = true)
    {
        string file = located && File.Exists(path) ? path : LocateFile(path);
        if (!File.Exists(file))
        {
            KLog.Err("File not found: " + file);
            return string.Empty;
        }
        return File.ReadAllText(file);
    }
}
