/*
 * Records the set of item labels excluded from a storage area, written as a count followed by the
 * labels. Replaying it replaces the area's exclusion set with those labels.
 */
using System.Collections.Generic;
using System.IO;

namespace XiaWorld {
    public class ReplayCommandStorageArea : ReplayData
    {
        private AreaStorage area;
        /// <summary>
        /// Reading appends to this list, which starts empty.
        /// </summary>
        private List<g_emItemLable> labes = new List<g_emItemLable>();

        public ReplayCommandStorageArea()
        {
        }

        public ReplayCommandStorageArea(AreaStorage a,List<g_emItemLable> l) : base(g_emReplayDataType.StorageArea)
        {
            area = a;
            labes = l;
        }

        public override void Do()
        {
            if(labes != null) {
                // The existing set is replaced rather than merged, and CleanExcludeItems runs only
                // after the set is rebuilt.
                area.ExcludeItemLable.Clear();

                foreach (var item in labes)
                {
                    area.ExcludeItemLable.Add((int)item);
                }
                area.CleanExcludeItems(false);
            }
        }


        protected override void OnRead(BinaryReader br)
        {
            area = AreaMgr.Instance.FindAreaByID(br.ReadInt32()) as AreaStorage;
            var count = br.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                labes.Add((g_emItemLable)br.ReadInt32());
            }
        }

        protected override void OnWrite(BinaryWriter bw)
        {
            bw.Write(area.ID);
            // The count comes first so OnRead knows how many labels follow.
            bw.Write(labes.Count);
            for (var i = 0; i < labes.Count; ++i)
            {
                bw.Write((int)labes[i]);
            }
        }
    }
}
