using System;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The seasons, the day's light and warmth, and the weather under way (one at a time; a day
    /// with none may bring one of those with a Rate). A year has four seasons of 24 days.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class WeatherMapData
    {
        static DefDict<WeatherDef> s_mapDefs;

        [JsonProperty] string CurName;
        [JsonProperty] float LeftTime;

        WeatherDef m_cCur;
        Map m_cMap;
        float m_fStrike;

        public int YearLength => 96;

        public WeatherDef CurWeather => m_cCur;
        public float Rain => m_cCur != null ? m_cCur.Rain : 0f;
        public float Snow => m_cCur != null ? m_cCur.Snow : 0f;

        static DefDict<WeatherDef> Defs => s_mapDefs ?? (s_mapDefs = DefFile.LoadDict<WeatherDef>("Weathers", "Weather", "Settings/Map/Weathers.xml"));

        public void Init(Map map)
        {
            m_cMap = map;
            m_cCur = null;
            CurName = null;
        }

        public void LoadInit(Map map)
        {
            m_cMap = map;
            m_cCur = Defs.GetDef(CurName);
        }

        /// <summary>Starts a weather; one under way is replaced only with force. False when not started.</summary>
        public bool BeginWeather(string name, bool force = false)
        {
            if (m_cCur != null && !force)
            {
                return false;
            }
            var def = Defs.GetDef(name);
            if (def == null)
            {
                KLog.Err("No weather " + name);
                return false;
            }
            m_cCur = def;
            CurName = name;
            LeftTime = def.Days * 600f;
            m_fStrike = 0f;
            return true;
        }

        public void ChangeDay()
        {
            if (m_cCur != null)
            {
                return;
            }
            var season = GetSeason().ToString();
            foreach (var def in Defs.Values)
            {
                if (def.Rate > 0f && (string.IsNullOrEmpty(def.Season) || def.Season == season) && World.RandomRate(def.Rate))
                {
                    BeginWeather(def.Name);
                    return;
                }
            }
        }

        public void Step(float dt)
        {
            if (m_cCur == null)
            {
                return;
            }
            LeftTime -= dt;
            if (LeftTime <= 0f)
            {
                m_cCur = null;
                CurName = null;
                return;
            }
            m_fStrike += dt * m_cCur.Lightning / 60f;
            while (m_fStrike >= 1f)
            {
                m_fStrike -= 1f;
                int key = m_cCur.LifeStrike ? m_cMap.GetRandomWalkAbleKeyinLifeArea() : World.RandomRange(1, GridMgr.Inst.GridCount);
                m_cMap.StrikePoint(key, 100f, 0.3f);
            }
        }

        /// <summary>Eases the rain the view shows toward the weather's.</summary>
        public void Update(float dt)
        {
            float show = MapRender.Instance.Rain, step = dt * 0.2f;
            MapRender.Instance.Rain = Math.Abs(Rain - show) <= step ? Rain : show + Math.Sign(Rain - show) * step;
        }

        float YearPart => (World.Instance.YearDayCount + World.Instance.DaySecond / 600f) / YearLength;

        public g_emSeason GetSeason()
        {
            return (g_emSeason)Mathf.Clamp((int)(YearPart * 4f), 0, 3);
        }

        /// <summary>
        /// 11 ± 17 over the year (warmest mid-summer, coldest mid-winter), ± 4 over the day
        /// (warmest at 14 h), plus the weather's.
        /// </summary>
        public float GetBaseTemperature()
        {
            float t = 11f + 17f * (float)Math.Cos(2 * Math.PI * (YearPart - 0.375f));
            t += 4f * (float)Math.Cos(2 * Math.PI * (World.Instance.DayHour - 14f) / 24);
            return t + (m_cCur != null ? m_cCur.TempAdd : 0f);
        }

        /// <summary>Daylight 0..1: rises from 5 h, highest at noon, gone at 19 h, dimmed by the weather.</summary>
        public float GetLight()
        {
            if (GameMain.Instance != null && GameMain.Instance.NoDayNight)
            {
                return 1f;
            }
            float h = World.Instance.DayHour;
            float sun = h > 5f && h < 19f ? (float)Math.Sin(Math.PI * (h - 5f) / 14) : 0f;
            return sun * (1f - (m_cCur != null ? m_cCur.Dark : 0f));
        }
    }
}
