using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The snow cover of the map (0..1): it gathers while a snowing weather meets frost (a full
    /// cover in a day) and melts faster the warmer it is; the view (MapRender.Snow) follows it.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SnowData
    {
        [JsonProperty] public float Depth;

        public void Init(int w, int h)
        {
            Depth = 0f;
            MapRender.Instance.Snow = 0f;
        }

        public void LoadInit(int w, int h)
        {
            MapRender.Instance.Snow = Depth;
        }

        public void Step(float dt)
        {
            var weather = World.Instance.Weather;
            float t = weather.GetBaseTemperature();
            if (weather.Snow > 0f && t < 0f)
            {
                Depth += dt * weather.Snow / 600f;
            }
            else if (t > 0f)
            {
                Depth -= dt * t / 6000f;
            }
            Depth = Mathf.Clamp01(Depth);
            MapRender.Instance.Snow = Depth;
        }

        public void Destroy()
        {
            MapRender.Instance.Snow = 0f;
        }
    }
}
