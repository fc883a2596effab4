// Stand-in for the 2D light asset's LightSprite: a behaviour that keeps the light's colour. The
// stand-in draws nothing.
using UnityEngine;

namespace Light2D
{
    public class LightSprite : MonoBehaviour
    {
        public Color Color = Color.white;
    }
}
