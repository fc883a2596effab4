// Stand-in for the WeGame platform SDK (rail): the utilities, of which the dirty-word filter is
// used. It checks the text against the word list in stubs/rail/DirtyWords.txt (one word a line,
// case ignored), read once from under Application.dataPath.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace rail
{
    public class IRailUtils
    {
        private List<string> m_words;

        /// <summary>
        /// Marks check_result dirty when words holds a listed word; no masked copy of the text is
        /// made (replace_sensitive).
        /// </summary>
        public RailResult DirtyWordsFilter(string words, bool replace_sensitive, RailDirtyWordsCheckResult check_result)
        {
            string text = words ?? string.Empty;
            check_result.dirty_type = GetWords().Exists(w => text.Contains(w, StringComparison.OrdinalIgnoreCase))
                ? EnumRailDirtyWordsType.kRailDirtyWordsBanned
                : EnumRailDirtyWordsType.kRailDirtyWordsNone;
            return RailResult.kSuccess;
        }

        private List<string> GetWords()
        {
            if (m_words == null)
            {
                m_words = new List<string>();
                string path = Path.Combine(Application.dataPath, "stubs", "rail", "DirtyWords.txt");
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string w = line.Trim();
                        if (w.Length > 0)
                        {
                            m_words.Add(w);
                        }
                    }
                }
            }
            return m_words;
        }
    }
}
