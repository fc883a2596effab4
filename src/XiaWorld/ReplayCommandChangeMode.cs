/*
 * Records a switch of the UI logic mode together with its arguments, reduced to an int and two
 * strings so the record can be written. Do rebuilds the objects from those values and calls
 * ChangeMode again.
 */
using System.IO;

namespace XiaWorld
{
    public class ReplayCommandChangeMode : ReplayData
    {

        g_emUILogicMode Mode;
        int nP1;
        /// <summary>
        /// Empty by default because BinaryWriter.Write(string) throws on null, and modes other than
        /// Build never set these fields.
        /// </summary>
        string szP1 = string.Empty;
        string szP2 = string.Empty;

        public ReplayCommandChangeMode()
        {
        }

        public ReplayCommandChangeMode(g_emUILogicMode m,params object[] objs) : base(g_emReplayDataType.ChangeMode)
        {
            Mode = m;
            if (Mode == g_emUILogicMode.Command
                || Mode == g_emUILogicMode.Area)
            {
                // Command and Area modes carry a single int in objs[0].
                nP1 = (int)objs[0];
            }
            if (Mode == g_emUILogicMode.Build)
            {
                // Build mode takes a name in objs[0], an optional ThingDef in objs[1] kept by its
                // Name, and an optional Thing in objs[2] kept by its ID.
                szP1 = (string)objs[0];
                if (objs.Length>1 && objs[1] != null) {
                    szP2 = (objs[1] as ThingDef).Name;
                }
                if (objs.Length > 2 && objs[2] != null) {
                    nP1 = (objs[2] as Thing).ID;
                }
            }

        }

        public override void Do()
        {
            if (Mode == g_emUILogicMode.Build) {
                Thing t = null;
                // An ID of 0 or less means no target thing.
                if (nP1 > 0) {
                    t = ThingMgr.Instance.FindThingByID(nP1);
                }
                ThingDef stuff = null;
                if (!string.IsNullOrEmpty(szP2)) {
                    stuff = ThingMgr.Instance.GetDef(g_emThingType.Item, szP2);
                }
                UILogicMgr.Instance.ChangeMode(Mode, null, szP1, stuff, t);
            } else {
                // Modes other than Build receive nP1, which stays 0 unless Command or Area set it.
                UILogicMgr.Instance.ChangeMode(Mode, null, nP1);
            }
            
        }



        protected override void OnRead(BinaryReader br)
        {
            Mode = (g_emUILogicMode)br.ReadInt32();
            nP1 = br.ReadInt32();
            szP1 = br.ReadString();
            szP2 = br.ReadString();
        }

        protected override void OnWrite(BinaryWriter bw)
        {
            // All four fields are written for every mode, so every record has the same layout.
            bw.Write((int)Mode);
            bw.Write(nP1);
            bw.Write(szP1);
            bw.Write(szP2);
        }
    }
}
