/*
 * Sets this 2D light sprite's inherited Color every frame. It either pulses between Color1 and
 * Color2 at rate Flash or holds Color1, then takes alpha from the sun light at its grid cell. The
 * result is mirrored onto the optional Globle sprite, which is hidden while the thing is in a
 * room.
 */
using UnityEngine;
using XiaWorld;

public class LightHepler : Light2D.LightSprite
{
    public Color Color1 = Color.white;
    public Color Color2 = Color.white;
    public float Flash;
    private float flashvalue;
    public Thing thing;

    public SpriteRenderer Globle;

    // Update is called once per frame

    private void Update()
    {
        if (!Application.isPlaying) return;
        if (Flash > 0)
            Color = Color.Lerp(Color1, Color2, Mathf.Cos(Time.realtimeSinceStartup * Flash));

        if (World.Instance != null && MainManager.Instance != null && MainManager.Instance.Runing)
        {
            var sunlight = World.Instance.map.GetSunLight(World.Instance.Position2GridKey(this.transform.position))/3;
            if (Flash <= 0)
                Color = Color1;

            // Alpha works out to twice the scaled sun light, capped at 1: sunlight 0.2 gives 1 -
            // 0.6 = 0.4, and 0.5 or more gives 1.
            Color.a = 1 - Mathf.Clamp01(sunlight > 0.5f ? 0 : 1f - sunlight * 2);
            if (Globle != null)
            {
                if (thing?.AtRoom != null)
                {
                    Globle.enabled = false;
                }
                else
                {
                    Globle.enabled = true;
                    Globle.color = this.Color;
                }
            }
        }
    }

    private void OnDisable()
    {
        Color.a = 0;

        if (Globle != null)
        {
            Globle.enabled = false;
        }
    }
}
