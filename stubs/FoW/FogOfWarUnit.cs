// Stand-in for the fog-of-war asset (FoW): the unit behaviour that opens the fog around the
// object it sits on (an NPC's view), each frame while it and the fog are enabled and the fog runs.
using UnityEngine;

namespace FoW
{
    public class FogOfWarUnit : MonoBehaviour
    {
        /// <summary>
        /// How far the unit sees, in fog cells.
        /// </summary>
        public float radius = 5f;

        private void Update()
        {
            FogOfWar fog = FogOfWar.current;
            if (fog != null && fog.enabled && fog.Run)
            {
                fog.UnfogAround(transform.position, radius);
            }
        }
    }
}
