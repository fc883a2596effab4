/*
 * Records a press of a command button for a selected thing or area. The button is identified by
 * selection sort, index and whether it is in the fight list, and replaying it runs the same
 * button's Act.
 */
using System;
using System.IO;
namespace XiaWorld
{
    public class ReplayCommandThingBnt : ReplayData
    {
        private Thing thing;
        private AreaBase area;
        private int index;
        private g_emSelectThingSort thingsort;
        /// <summary>
        /// Chooses the fight command table instead of the normal one.
        /// </summary>
        private bool fightbnt;

        public ReplayCommandThingBnt()
        {
        }

        public ReplayCommandThingBnt(Thing t, AreaBase a, g_emSelectThingSort sort, int i,bool _fightbnt = false) : base(g_emReplayDataType.ThingBnt)
        {
            thing = t;
            area = a;
            thingsort = sort;
            index = i;
            fightbnt = _fightbnt;
        }

        public override void Do()
        {
            try {
                if(!fightbnt) {
                   // thingsort picks the button list and index picks the button within it.
                   var bnts= ThingUICommandDefine.sThingUICommands[thingsort];
                   bnts[index].Act(thing, area);
                }else {
                    var bnts = ThingUICommandDefine.sThingUIFightCommands[thingsort];
                    bnts[index].Act(thing, area);
                }
			} catch (Exception e) {
                KLog.Err(e.ToString());
            }
        }

        protected override void OnRead(BinaryReader br)
        {
            var thingId = br.ReadInt32();
            var areaId = br.ReadInt32();
            thingsort = (g_emSelectThingSort) br.ReadInt32();
            index = br.ReadInt32();
            fightbnt = br.ReadBoolean();
            // -1 marks a missing thing or area, which then stays null.
            if (thingId != -1)
            {
                thing = ThingMgr.Instance.FindThingByID(thingId);
            }

            if (areaId != -1)
            {
                area = AreaMgr.Instance.FindAreaByID(areaId);
            }
        }

        protected override void OnWrite(BinaryWriter bw)
        {
            if (thing != null)
            {
                // A null thing or area is written as -1.
                bw.Write(thing.ID);
            }
            else
            {
                bw.Write(-1);
            }

            if (area != null)
            {
                bw.Write(area.ID);
            }
            else
            {
                bw.Write(-1);
            }

            bw.Write((int) thingsort);
            bw.Write(index);
            bw.Write(fightbnt);
        }
    }
}
