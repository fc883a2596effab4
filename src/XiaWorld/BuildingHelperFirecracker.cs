namespace XiaWorld
{
    /// <summary>A firecracker building: lit by the "Firecracker" simple action, it bangs for BangTime seconds and counts on the map.</summary>
    public class BuildingHelperFirecracker
    {
        public const float BangTime = 10f;
        public BuildingThing Building;
        public bool Runing;
        float m_fTime;

        public BuildingHelperFirecracker(BuildingThing b)
        {
            Building = b;
        }

        public void Fire()
        {
            if (Runing)
                return;
            Runing = true;
            m_fTime = 0f;
            Building.map.AddFirecrackerCount(1);
            Building.View?.SendViewMessage("Firecracker", true);
        }

        public void Step(float dt)
        {
            if (!Runing)
                return;
            m_fTime += dt;
            if (m_fTime >= BangTime)
            {
                Runing = false;
                Building.View?.SendViewMessage("Firecracker", false);
            }
        }
    }
}
