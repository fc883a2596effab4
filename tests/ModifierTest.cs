using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XiaWorld;
using XiaWorld.Fight;
using XiaWorld.Modifier;
using XiaWorld.UI.InGame;
using Xunit;

public class ModifierTest
{
    internal static Npc Teacher() => ThingMgr.Instance.GetThingList(g_emThingType.Npc).Cast<Npc>().FirstOrDefault(n => n.PropertyMgr.FindModifier("SysTeacherModifier") != null);

    // Speed 3 from the game window's speed buttons.
    static void Fast() => Wnd_GameMain.Instance.UIInfo.m_gameplay.GetChildAt(3).onClick.Call();

    static void Seconds(float s)
    {
        float end = World.Instance.TolSecond + s;
        GameRun.Until(() => World.Instance.TolSecond >= end, (int)(s * 60) + 100);
    }

    // On to the next day and 2 s into it. A world begins on day 0, which the AbsorbGong modifiers take for no day stored.
    static void NextDay()
    {
        int day = World.Instance.DayCount;
        World.Instance.SetDay(World.Instance.YearDayCount, 23.95f);
        GameRun.Until(() => World.Instance.DayCount > day, 300);
        GameRun.Frames(120);
    }

    // AddModifier makes the def's class, Parent filling the def; properties add per stack up to MaxStack and go with Duration;
    // one whose IsVaild goes false leaves.
    [Fact]
    public void AddModifierAppliesTheDefWhileItLasts()
    {
        GameRun.NewGame("6");
        Fast();
        Npc a = FightTest.People()[0];
        ModifierDef def = ModifierMgr.Instance.GetDef("Sys_SkillPowerAdd");
        Assert.Equal((3, 20f, "Modifier_Normal", "战斗增益"), (def.MaxStack, def.Duration, def.ClassName, def.DisplayName));
        Assert.Null(a.AddModifier("NoSuchModifier"));
        ModifierBase m = a.AddModifier("Sys_SkillPowerAdd", 0.5f);
        Assert.IsType<Modifier_Normal>(m);
        Seconds(5);
        for (int i = 0; i < 3; i++)
        {
            a.AddModifier("Sys_SkillPowerAdd", 0.5f);
        }
        Assert.Equal((3, 2.5f), (m.Stack, a.GetProperty("NpcFight_SpellPowerAddP")));
        Seconds(15);
        Assert.True(m.IsVaild);
        Seconds(6);
        Assert.Equal((false, 1f, null), (m.IsVaild, a.GetProperty("NpcFight_SpellPowerAddP"), a.PropertyMgr.FindModifier("Sys_SkillPowerAdd")));

        var absorb = (Modifier_AbsorbGong_5)a.AddModifier("AbsorbGong_5");
        absorb.npcid = 999999;
        GameRun.Frames(2);
        Assert.DoesNotContain(absorb, a.PropertyMgr.Modifiers);
    }

    // AbsorbGong_5 gives the disciple practice each second by charm and mood, and a gong modifier a day; AbsorbGong_6 moves
    // ZhuJi to the disciple each day; both end when the disciple is one no more.
    [Fact]
    public void AbsorbGongFeedsTheDisciple()
    {
        GameRun.NewGame("7");
        Npc a = FightTest.People()[0], b = FightTest.People()[1];
        NextDay();
        SchoolMgr.Instance.UpNpc2Disciple(b);
        a.PropertyMgr.Practice.AddZhuJi(50);
        float exp = b.PropertyMgr.Practice.TreeExp, mood = a.PropertyMgr.MoodData.RealMoodValue;
        ((Modifier_AbsorbGong_5)a.AddModifier("AbsorbGong_5")).npcid = b.ID;
        ((Modifier_AbsorbGong_6)a.AddModifier("AbsorbGong_6")).npcid = b.ID;
        GameRun.Frames(2);
        Assert.Equal(a.PropertyMgr.Charisma * Mathf.Max(mood - 160, 60 - mood, 1) * 0.007f, b.PropertyMgr.Practice.TreeExp - exp, 3);
        NextDay();
        Assert.True(b.PropertyMgr.Practice.TreeExp - exp > 50 && a.PropertyMgr.Practice.ZhuJiValue == 0);
        Assert.Contains(a.PropertyMgr.MoodData.Moods, m => m.Name == "AfterAbsorbGong_6");
        Assert.True(b.PropertyMgr.FindModifier("Gong_TaHua_Self1") != null && b.PropertyMgr.FindModifier("Gong_HunTin_Self") != null);
        b.ChangeRank(g_emNpcRank.Worker, true);
        NextDay();
        Assert.DoesNotContain(a.PropertyMgr.Modifiers, m => m is Modifier_AbsorbGong_5 || m is Modifier_AbsorbGong_6);
    }

    // The teacher steps TeachFlag up with a bonfire, a material workplace and a room, defends the sect's people, and on leaving
    // becomes a friendly joiner (its def's flag gone) who says farewell.
    [Fact]
    public void TeacherTeachesDefendsAndSaysFarewell()
    {
        GameRun.NewGame("8");
        Map map = World.Instance.map;
        GameRun.Until(() => Teacher() != null, 3000);
        Npc t = Teacher(), a = FightTest.People()[0];
        Assert.Equal((1, 1), (t.CheckSpecialFlag(g_emNpcSpecailFlag.TeachFlag), t.CheckSpecialFlag(g_emNpcSpecailFlag.FLAG_ISTEACHER)));
        ThingMgr.Instance.AddBuilding(map.GetRandomWalkAbleKeyinLifeArea(), "Bonfire", map, null, true);
        GameRun.Until(() => t.CheckSpecialFlag(g_emNpcSpecailFlag.TeachFlag) == 2, 200);
        ThingMgr.Instance.AddBuilding(map.GetRandomWalkAbleKeyinLifeArea(), "MaterialWorkPlace", map, null, true);
        GameRun.Until(() => t.CheckSpecialFlag(g_emNpcSpecailFlag.TeachFlag) == 3, 200);
        AreaMgr.Instance.CreateArea("Room", map.GetRandomWalkAbleKeyinLifeArea(), map);
        GameRun.Until(() => t.CheckSpecialFlag(g_emNpcSpecailFlag.TeachFlag) == 4, 200);

        Npc w = FightTest.Wolf(a);
        t.FightBody.InterruptFight();
        w.FightWith(a);
        GameRun.Until(() => t.FightBody.Target != null, 600);
        Assert.Same(w, t.FightBody.Target.BindThing);

        var talk = (UI_Wnd_TalkPanel)Wnd_TalkPanel.Instance.contentPane;
        talk.m_n3.onClick.Call();
        t.PropertyMgr.RemoveModifier("SysTeacherModifier", true);
        Assert.Equal((g_emNpcRank.Joiner, g_emFightCamp.Friend, 0), (t.Rank, t.FightBody.Camp, t.CheckSpecialFlag(g_emNpcSpecailFlag.FLAG_ISTEACHER)));
        GameRun.Frames(2);
        Assert.Equal(UILogicMgr.Instance.GetTeacherData(10004), talk.m_text.text);
        talk.m_n3.onClick.Call();
        GameRun.Frames(3);
        Assert.Equal(1, GameEventMgr.Instance.GetEventCount("10025"));
    }

    // The teacher killed in a fight leaves with its death farewell.
    [Fact]
    public void TeacherKilledInAFightSaysItsDeathFarewell()
    {
        GameRun.NewGame("11");
        GameRun.Until(() => Teacher() != null, 3000);
        Npc t = Teacher();
        Assert.True(FightTest.Wolf(t).CastSkill("DamageSkill_Teach", t));
        GameRun.Until(() => t.IsDeath, 300);
        GameRun.Frames(2);
        var talk = (UI_Wnd_TalkPanel)Wnd_TalkPanel.Instance.contentPane;
        Assert.Equal(UILogicMgr.Instance.GetTeacherData(10006), talk.m_text.text);
        talk.m_n3.onClick.Call();
        GameRun.Frames(3);
        Assert.Equal(1, GameEventMgr.Instance.GetEventCount("10030"));
    }

    // GodMonster: off the map at the end; Item_Laxative: Item_Shit; JieNanHuangu: a bone wound now and every 300 s; SysNewYear:
    // its effect every 6 s; Link: a chain; Vistor: a friendly joiner on leaving unless it joined.
    [Fact]
    public void ModifierClassesShowTheirEffects()
    {
        GameRun.NewGame("9");
        Fast();
        Map map = World.Instance.map;
        List<Npc> p = FightTest.People();
        Npc a = p[0], b = p[1], c = p[2];
        Assert.True(map.AddGodAnimal("Wolf", 5));
        Npc god = FightMgr.Instance.GetFightBodys(g_emFightCamp.Enemy).Single().Npc;
        Assert.Equal(5f, god.PropertyMgr.FindModifier("SysGodMonsterModifier").Duration);
        a.AddModifier("SysGodMonsterModifier").Duration = 1;
        a.AddModifier("Item_Laxative");
        b.AddModifier("JieNanHuangu");
        c.AddModifier("SysNewYear");
        GameRun.Frames(1);
        NpcBodyData.NpcDamage bone = b.PropertyMgr.BodyData.Damages.Single(d => d.Name == "JieNanHuangu");
        float t0 = World.Instance.TolSecond;
        Seconds(5.9f);
        Assert.Null(GameObject.Find("Effect/100005"));
        Seconds(0.2f);
        Assert.Equal(c.Pos, GameObject.Find("Effect/100005").transform.position);
        Assert.True(!god.IsValid && a.IsValid);

        p.ForEach(n => n.AddModifier("SysNewYearLink"));
        var la = (Modifier_Link)a.PropertyMgr.FindModifier("SysNewYearLink");
        var lb = (Modifier_Link)b.PropertyMgr.FindModifier("SysNewYearLink");
        la.SetLink(b);
        lb.SetLink(c);
        Assert.Equal((b, a.ID, c), (la.GetLink(), lb.Follow, la.GetLastLink()));
        // The last one need not hold the chain's modifier itself.
        c.PropertyMgr.RemoveModifier("SysNewYearLink", true);
        Assert.Equal(c, la.GetLastLink());
        c.PropertyMgr.BodyData.Kill();
        Assert.Equal((b, 0), (la.GetLastLink(), lb.Link));

        Npc v = ThingMgr.Instance.AddNpc("Human", a.Key, map, g_emFightCamp.None), j = ThingMgr.Instance.AddNpc("Human", a.Key, map, g_emFightCamp.None);
        v.AddModifier("SysVistor");
        ((Modifier_Vistor)j.AddModifier("SysVistor")).Join = true;
        Assert.Equal((true, false), (v.IsVistor, j.IsVistor));
        v.PropertyMgr.RemoveModifier("SysVistor", true);
        j.PropertyMgr.RemoveModifier("SysVistor", true);
        Assert.Equal((g_emNpcRank.Joiner, g_emFightCamp.Friend, false, g_emFightCamp.None), (v.Rank, v.Camp, v.IsVistor, j.Camp));

        GameRun.Until(() => ThingMgr.Instance.GetThingList(g_emThingType.Item).Any(i => i.DefName == "Item_Shit" && ((ItemThing)i).Author == a.GetName()), 4000);
        GameRun.Until(() => b.PropertyMgr.BodyData.Damages.Any(d => d.Name == "JieNanHuangu" && d != bone), 8000);
        Assert.InRange(World.Instance.TolSecond - t0, 299.5f, 301f);
    }
}
