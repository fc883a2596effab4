/*
 * Groups entries by name: each group counts its entries, sums their values, collects their data
 * objects and keeps each distinct description once. ItemDid then walks the groups in sorted order
 * and hands each one to a callback as a display name, the total, the joined description text and
 * the data list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace XiaWorld
{
    public class ListFix
    {
        public class ListFixItem
        {
            public string name;
            public int count;
            public float value;
            /// <summary>
            /// AddItem keeps descriptions distinct, while datas gains one entry per AddItem call,
            /// nulls included.
            /// </summary>
            public List<string> desc = new List<string>();
            public List<object> datas = new List<object>();
        }

        Dictionary<string, ListFixItem> m_mapDatas = new Dictionary<string, ListFixItem>();

        /// <summary>
        /// When false, names never get the count prefix.
        /// </summary>
        bool showcount = true;
        public ListFix(bool _showcount = true)
        {
            showcount = _showcount;
        }

        /// <summary>
        /// Example: AddItem("Herb", 2, "x") then AddItem("Herb", 3, "x") leaves one group with
        /// count 2, value 5, desc ["x"] and two data entries.
        /// </summary>
        public void AddItem(string name, float value, string des, object itemdata = null)
        {
            ListFixItem item;
            if (!m_mapDatas.TryGetValue(name, out item))
            {
                item = new ListFixItem();
                item.name = name;
                m_mapDatas[name] = item;
            }
            item.count += 1;
            item.value += value;
            item.datas.Add(itemdata);
            if (!item.desc.Contains(des))
            {
                item.desc.Add(des);
            }
        }

        public Dictionary<string, ListFixItem> GetItems() {
            // Returns the dictionary itself, so changes made by the caller show up in later
            // ItemDid calls.
            return m_mapDatas;
        }

        public void ItemDid(System.Action<string, float, string, List<object>> func, System.Func<KeyValuePair<string, ListFixItem>, float> sortfunc = null) {
            if (sortfunc == null) {
                // By default groups are visited in ascending order of their summed value.
                sortfunc = d =>
                {
                    return d.Value.value;
                };
            }
            var resValue = m_mapDatas.OrderBy(sortfunc);
            foreach (KeyValuePair<string, ListFixItem> item in resValue)
            {
                string sName = string.Empty;
                // Only a group added more than once gets the prefix, e.g. count 3 gives "[3]Herb".
                if (item.Value.count > 1 && showcount) {
                    sName = string.Format("[{1}]{0}", item.Value.name, item.Value.count);
                } else {
                    sName = string.Format("{0}", item.Value.name);
                }
                string sDes = string.Empty;
                string last = string.Empty;
                for (int i = 0; i < item.Value.desc.Count; i++) {
                    var des = item.Value.desc[i];
                    // Null or empty descriptions are skipped, and every kept description is
                    // followed by a blank line.
                    if (string.IsNullOrEmpty(des) || des == last) continue;
                    sDes = sDes + des + "\n\n";
                    last = des; 
                }
                func.Invoke(sName, item.Value.value, sDes, item.Value.datas);
            }
        }
    }
}
