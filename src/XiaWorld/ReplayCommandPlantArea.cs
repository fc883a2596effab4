/*
 * Records the plant chosen for a planting area, storing the area by ID and the plant by name, and
 * replays it by setting PlantName.
 */
using System.IO;

namespace XiaWorld
{
    public class ReplayCommandPlantArea : ReplayData
    {
        private AreaPlant area;
        private string name;

        public ReplayCommandPlantArea()
        {
        }

        public ReplayCommandPlantArea(AreaPlant a, string n) : base(g_emReplayDataType.PlantArea)
        {
            area = a;
            name = n;
        }

        public override void Do()
        {
            area.PlantName = name;
        }


        protected override void OnRead(BinaryReader br)
        {
            // The area is resolved by ID when the record is read, so it must already exist at that
            // point.
            area = AreaMgr.Instance.FindAreaByID(br.ReadInt32()) as AreaPlant;
            name = br.ReadString();
        }

        protected override void OnWrite(BinaryWriter bw)
        {
            bw.Write(area.ID);
            bw.Write(name);
        }
    }
}
