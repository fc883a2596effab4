using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>Named tags with a count: a def's tags ("Zhen,ItemShelf") and those added at run time.</summary>
    public class TagData
    {
        public Dictionary<string, int> Tags = new Dictionary<string, int>();

        public void AddTags(string tags)
        {
            if (string.IsNullOrEmpty(tags))
                return;
            foreach (var s in tags.Split(',', ';', '|'))
            {
                if (s.Trim().Length > 0)
                    AddTag(s.Trim());
            }
        }

        public void AddTag(string tag, int v = 1)
        {
            Tags.TryGetValue(tag, out int old);
            Tags[tag] = old + v;
        }

        public int CheckTag(string tag)
        {
            return Tags.TryGetValue(tag, out int v) ? v : 0;
        }

        /// <summary>True when tags (a list like "A,B") is empty or one of them is here.</summary>
        public bool CheckTagString(string tags)
        {
            if (string.IsNullOrEmpty(tags))
                return true;
            foreach (var s in tags.Split(',', ';', '|'))
            {
                if (CheckTag(s.Trim()) > 0)
                    return true;
            }
            return false;
        }
    }
}
