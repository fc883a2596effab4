/*
 * Records a mouse action on the map, namely its kind, world position, key and button value, and
 * replays it by calling the matching UILogicMgr handler with the same values.
 */
using System.IO;
using UnityEngine;

namespace XiaWorld
{
    public class ReplayCommandMouseOnMap : ReplayData
    {
        Vector3 pos;
        int key;
        int bnt;
        g_emMouseOnMap act;
        public ReplayCommandMouseOnMap()
        {
        }

        public ReplayCommandMouseOnMap(g_emMouseOnMap a, Vector3 p, int k, int b) : base(g_emReplayDataType.MouseOnMap)
        {
            pos = p;
            key = k;
            // key and bnt are passed to the handler exactly as given.
            bnt = b;
            act = a;
        }

        public override void Do()
        {
            // An action value outside these four cases does nothing.
            switch (act) {
                case g_emMouseOnMap.OnMapClick:
                    UILogicMgr.Instance.OnMapClick(pos, key, bnt);
                    break;
                case g_emMouseOnMap.OnMapDragBegin:
                    UILogicMgr.Instance.OnMapDragBegin(pos, key, bnt);
                    break;
                case g_emMouseOnMap.OnMapDragEnd:
                    UILogicMgr.Instance.OnMapDragEnd(pos, key, bnt);
                    break;
                case g_emMouseOnMap.OnMapDraging:
                    UILogicMgr.Instance.OnMapDraging(pos, key, bnt);
                    break;
            }
        }

        protected override void OnRead(BinaryReader br)
        {
            act = (g_emMouseOnMap) br.ReadInt32();
            // C# evaluates arguments left to right, so x, y and z are read in the order OnWrite
            // writes them.
            pos = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
            key = br.ReadInt32();
            bnt = br.ReadInt32();
        }

        protected override void OnWrite(BinaryWriter bw)
        {
            bw.Write((int) act);
            bw.Write(pos.x);
            bw.Write(pos.y);
            bw.Write(pos.z);
            bw.Write(key);
            bw.Write(bnt);
        }
    }
}
