/*
 * Drives whole games through GameRun to check the fight system: camps and targeting, melee hit and
 * dodge rolls, skills by kind, spell power and shields, target scoring and skill text, and fights
 * that survive a save and load. Each test starts a new game from its own seed string. People
 * supplies the sect's NPCs and Wolf spawns foes beside a chosen NPC. Assertions read FightMgr,
 * FightBody and the NPC property managers directly, so they rely on the game's skill and item
 * definitions.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using XiaWorld;
using XiaWorld.Fight;
using Xunit;

public class FightTest
{
    static FightMgr FM => FightMgr.Instance;

    // The sect's people, in ID order (the teacher is a friend, not one of them).
    internal static List<Npc> People() => World.Instance.map.Things.GetPlayerActiveNpcs().OrderBy(n => n.ID).ToList();

    /// <summary>
    /// Falls back to an empty list when the manager holds no list for the camp, so Count and
    /// Contains still work on an unused camp.
    /// </summary>
    static List<FightBody> Camp(g_emFightCamp c) => FM.GetFightBodys(c) ?? new List<FightBody>();

    /// <summary>
    /// Spawns a wolf in the Enemy camp on the first walkable neighbour cell; First throws if every
    /// neighbour is blocked.
    /// </summary>
    internal static Npc Wolf(Npc by) => ThingMgr.Instance.AddNpc("Wolf", GridMgr.Inst.GetNeighbor(by.Key).First(World.Instance.map.CheckDatakeyWalkAble), by.map, g_emFightCamp.Enemy);

    // Raiders join the Enemy camp, close in and bite; the bitten bite back; dead raiders leave the camp.
    [Fact]
    public void RaidersCloseInStrikeAndLeaveTheirCampDead()
    {
        GameRun.NewGame("5");
        Assert.True(World.Instance.map.AddEnemyAtSide("Wolf", g_emThingDir.Left, 0, g_emNpcRichLable.Normal, 0, 100));
        List<FightBody> wolves = Camp(g_emFightCamp.Enemy).ToList();
        // A radius of 0.5 round the wolf's own position must find the wolf itself, while the
        // Player-camp query at the same spot must find nobody.
        Assert.Contains(wolves[0], FM.GetFightBodyByRadius(g_emFightCamp.Enemy, wolves[0].BindThing.ViewPos, 0.5f));
        Assert.Empty(FM.GetFightBodyByRadius(g_emFightCamp.Player, wolves[0].BindThing.ViewPos, 5f));
        Npc hurt = null;
        // The condition stores the first hurt person in hurt as a side effect, so the loop ends
        // with that NPC in hand.
        GameRun.Until(() => (hurt = People().FirstOrDefault(n => n.Health < n.MaxHealth)) != null, 3000);
        FightBody biter = hurt.FightBody.Target;
        Assert.Contains(biter, wolves);
        // The biter's hit sound is checked through the prefix of the clip now on its audio source.
        Assert.StartsWith("ks", biter.Npc.view.audioSource.clip.name);
        // Switching camp must move the body out of Enemy and into Friend; it is switched back so
        // the fight can finish.
        biter.Npc.SetCamp(g_emFightCamp.Friend);
        Assert.Equal((false, true), (Camp(g_emFightCamp.Enemy).Contains(biter), Camp(g_emFightCamp.Friend).Contains(biter)));
        biter.Npc.SetCamp(g_emFightCamp.Enemy);
        // The Enemy camp empties only as wolves die, so the final check ties leaving the camp to
        // death.
        GameRun.Until(() => Camp(g_emFightCamp.Enemy).Count == 0, 8000);
        Assert.True(wolves.All(w => w.BindThing.IsDeath));
    }

    // A blow lands at least 30% of the time, misses the nimble, adds a weapon's damage and wounds, kills the downed but not a demon.
    [Fact]
    public void MeleeRollsHitAndDodgeAddsTheWeaponAndKillsTheDowned()
    {
        GameRun.NewGame("2");
        List<Npc> p = People();
        Npc a = p[0], b = p[1], c = p[2];
        FightSkillDef fist = FM.GetSkillDef("NormalAttack");
        // These push a's hit chance down and raise c's dodge. Over 400 rolls against b about 120
        // hits are expected (30% of 400), and 90 to 150 are allowed for chance, while c is never
        // hit.
        a.PropertyMgr.ModifierProperty("NpcFight_BaseHitChance", -5, 0, 0, 0);
        b.PropertyMgr.ModifierProperty("NpcFight_BaseDodgeChance", -5, 0, 0, 0);
        c.PropertyMgr.ModifierProperty("NpcFight_BaseDodgeChance", 5, 0, 0, 0);
        int hits = 0;
        for (int i = 0; i < 400; i++)
        {
            // b is healed every round, so any drop below 100 counts as exactly one hit.
            b.Health = 100;
            FM.MeleeDamage(b.FightBody, a, fist);
            FM.MeleeDamage(c.FightBody, a, fist);
            hits += b.Health < 100 ? 1 : 0;
        }
        Assert.Equal(100f, c.Health);
        Assert.InRange(hits, 90, 150);

        a.PropertyMgr.ModifierProperty("NpcFight_BaseHitChance", 10, 0, 0, 0);
        a.Equip.EquipItem(ThingMgr.Instance.AddItemThing(0, "Item_Sword", a.map));
        b.Health = 100;
        FM.MeleeDamage(b.FightBody, a, fist);
        // The allowed loss runs from 12.6 × 0.8 + 5.25 = 15.33 to 12.6 × 1.2 + 6.25 = 21.37: a
        // ±20% spread on the first term, plus the sword's added part.
        Assert.InRange(100 - b.Health, 12.6f * 0.8f + 5.25f, 12.6f * 1.2f + 6.25f);
        Assert.Contains(b.PropertyMgr.BodyData.Damages, d => d.From == a.GetName());
        Assert.StartsWith("dao", a.view.audioSource.clip.name);

        // c's dodge is lowered so blows now reach c, who as a Demon is hurt but not killed.
        c.PropertyMgr.ModifierProperty("NpcFight_BaseDodgeChance", -10, 0, 0, 0);
        c.HealthState = g_emNpcHealthState.Demon;
        // A Cut of 2.1 on the body is enough to leave b Dying, and the next blow then kills b.
        b.AddDamage("Body", "Cut", 2.1f);
        Assert.Equal(g_emNpcHealthState.Dying, b.HealthState);
        FM.MeleeDamage(b.FightBody, a, fist);
        FM.MeleeDamage(c.FightBody, a, fist);
        Assert.Equal((true, false, true), (b.IsDeath, c.IsDeath, c.Health < 100));
    }

    // Skills by kind: damage hurts the foes round the target; fabao, spell and shield give their power modifier for Value2 s; a
    // heal gives the lowest-ling friend ling by spell power. Damage wounds by skill and element, sets fire, kills a downed demon.
    [Fact]
    public void SkillsHitByKind()
    {
        GameRun.NewGame("3");
        List<Npc> p = People();
        // Both wolves stand beside b, so the damage skill aimed at w1 also reaches w2. b is on the
        // caster's side and keeps full health.
        Npc a = p[0], b = p[1], c = p[2], w1 = Wolf(b), w2 = Wolf(b);
        Assert.True(a.CastSkill("DamageSkill_Teach", w1));
        Assert.Equal(10f, a.FightBody.GetSkillCD("DamageSkill_Teach"));
        GameRun.Until(() => w1.IsDeath, 300);
        Assert.Equal((true, 100f), (w2.IsDeath, b.Health));

        // a needs ling for three casts. c gets 50, so b, with none, is the lowest-ling friend the
        // heal later picks.
        a.AddLing(200);
        c.AddLing(50);
        Assert.True(a.CastSkill("Skill_FabaoPower", null) && a.CastSkill("Skill_SpellPower", null) && a.CastSkill("Skill_Sheild", b));
        GameRun.Until(() => b.PropertyMgr.FindModifier("Sys_SheildPowerAdd") != null, 300);
        Assert.Equal((0.2f, 1.2f, 0.3f), (a.GetProperty("NpcFight_FabaoPowerAddP"), a.GetProperty("NpcFight_SpellPowerAddP"), b.GetProperty("NpcFight_SheildPowerAddP")));
        Assert.Equal((20f, true), (a.PropertyMgr.FindModifier("Sys_SkillPowerAdd").Duration, a.PropertyMgr.FindModifier("Sys_SkillPowerAdd").FightModifier));
        // Cast time and cooldown are raised before the heal; its wait and cooldown are read right
        // after the cast, and the heal's cost brings a to 50 ling.
        a.PropertyMgr.ModifierProperty("NpcFight_SpellCastTimeAddP", 1, 0, 0, 0);
        a.PropertyMgr.ModifierProperty("NpcFight_SpellCoolDownAddP", 0.5f, 0, 0, 0);
        Assert.True(a.CastSkill("Skill_Heal", null));
        Assert.Equal((2f, 18f, 50f), (a.FightBody.CastWait, a.FightBody.GetSkillCD("Skill_Heal"), a.LingV));
        GameRun.Until(() => b.LingV > 0, 300);
        // b's ling gain is scaled by a's spell power and compared to three decimals.
        Assert.Equal(120f, b.LingV, 3);

        // A hand-built fire damage skill with Value 0.5 tests SkillDamageApply apart from the
        // skill table.
        var fire = new FightSkillDef { DisplayName = "火", Kind = g_emFightSkillKind.Damage, Element = g_emElementKind.Huo, Value = 0.5f };
        FM.SkillDamageApply(c.FightBody, a, fire);
        Assert.Equal(99.4f, c.Health, 3);
        // A single application leaves two wounds in this order. Both are credited to the caster's
        // name, fixed text and the skill's DisplayName.
        Assert.Equal(new[] { "LingHurt", "Burn" }, c.PropertyMgr.BodyData.Damages.Select(d => d.Name));
        Assert.All(c.PropertyMgr.BodyData.Damages, d => Assert.Equal(a.GetName() + "释放的火", d.From));
        // Setting fire is a chance, so the skill is reapplied up to 40 times, with wounds cleared
        // each round, until c's cell burns.
        for (int i = 0; i < 40 && c.map.Spread.GetFire(c.Key) == 0; i++)
        {
            c.PropertyMgr.BodyData.Damages.Clear();
            FM.SkillDamageApply(c.FightBody, a, fire);
        }
        Assert.True(c.map.Spread.GetFire(c.Key) > 0);
        // Unlike c's survival of melee as a Demon, a Demon struck by this skill dies.
        b.HealthState = g_emNpcHealthState.Demon;
        FM.SkillDamageApply(b.FightBody, a, fire);
        Assert.True(b.IsDeath);
    }

    // A damage skill hurts by the caster's spell power, as its description says; a shield of strength 0.3 takes 30% off.
    [Fact]
    public void SpellPowerRaisesSkillDamageAndTheShieldLessensIt()
    {
        GameRun.NewGame("4");
        List<Npc> p = People();
        Npc a = p[0], c = p[2];
        FightSkillDef fire = FM.GetSkillDef("Skill_Fireball");
        // Applies the fireball to t and returns the health it lost.
        float Hurt(Npc t)
        {
            float h = t.Health;
            FM.SkillDamageApply(t.FightBody, a, fire);
            return h - t.Health;
        }
        Assert.Equal(60f, Hurt(p[1]), 3);
        a.AddLing(80);
        // Spell power turns 60 into 72 (60 × 1.2). The 0.3 shield on c keeps 70% of that, 72 × 0.7
        // = 50.4, while a fresh unshielded wolf takes the full 72.
        Assert.True(a.CastSkill("Skill_SpellPower", null) && a.CastSkill("Skill_Sheild", c));
        GameRun.Until(() => c.PropertyMgr.FindModifier("Sys_SheildPowerAdd") != null, 300);
        Assert.EndsWith("造成72点灵气伤害", FightDefine.GetSkillDesc("Skill_Fireball", a));
        Assert.Equal(72f, Hurt(Wolf(c)), 3);
        Assert.Equal(72f * 0.7f, Hurt(c), 3);
    }

    // Select helpers score candidates, FitFightRelation sorts them by camp; hit sounds; tooltips; a SkillCastData read back.
    [Fact]
    public void FightDefineScoresTargetsAndDescribesSkills()
    {
        GameRun.NewGame("5");
        List<Npc> p = People();
        // Relies on a Rabbit already on the seed-5 map; First throws otherwise.
        Npc a = p[0], b = p[1], w = Wolf(b), rabbit = (Npc)ThingMgr.Instance.GetThingList(g_emThingType.Npc).First(n => n.DefName == "Rabbit");
        b.AddLing(30);
        float Score(string type, Npc t) => FightDefine.SelectHelpers[type].Con(a.FightBody, t.FightBody);
        // Before any fight, b scores 1 for AllNpc and the rabbit 0; Nearest gives the wolf 0.
        Assert.Equal((1f, 0f, 0f), (Score("AllNpc", b), Score("AllNpc", rabbit), Score("Nearest", w)));
        rabbit.FightWith(a);
        // Once the rabbit fights a, it scores 1. LowLing is 999999 minus ling (999969 for b's 30)
        // and Nearest is 999999 minus squared grid distance, so lower ling or a nearer target
        // scores higher.
        Assert.Equal((1f, 999999f - 30, 999999f - GridMgr.Inst.sqrDistance(a.Key, b.Key)), (Score("AllNpc", rabbit), Score("LowLing", b), Score("Nearest", b)));
        bool Fit(Npc t, string skill) => FightDefine.FitFightRelation(a, t, FM.GetSkillDef(skill));
        // The damage skill fits a foe but not a friend, and the heal the reverse; a dead wolf no
        // longer fits.
        Assert.Equal((true, false, false, true), (Fit(w, "DamageSkill_Teach"), Fit(b, "DamageSkill_Teach"), Fit(w, "Skill_Heal"), Fit(b, "Skill_Heal")));
        w.PropertyMgr.BodyData.Kill();
        Assert.False(Fit(w, "DamageSkill_Teach"));

        Assert.StartsWith("Sound/Fight/qiang", FightDefine.GetHitSound(g_emWeaponKind.Spear));
        Assert.Null(FightDefine.GetHitSound((g_emWeaponKind)99));
        a.PropertyMgr.ModifierProperty("NpcFight_SpellCoolDownAddP", 0.5f, 0, 0, 0);
        // The whole description is compared, so any change to the skill's definition or to the
        // text layout breaks this.
        Assert.Equal("火球术\n目标阵营：敌方\n目标类型：手选目标范围\n消耗灵气：50点\n施法间隔：12.0秒\n作用半径：2.0米\n对目标造成60点灵气伤害", FightDefine.GetSkillDesc("Skill_Fireball", a));
        Assert.Contains("目标阵营：友方", FightDefine.GetSkillDesc("Skill_Heal"));

        // After a Json.NET round trip with Thing set, Key follows the thing's key, not TargetKey
        // 5. With Thing cleared, Key falls back to 5 and Pos to that cell's position.
        var cast = JsonConvert.DeserializeObject<SkillCastData>(JsonConvert.SerializeObject(new SkillCastData { Skill = "Skill_Sheild", TargetKey = 5, Thing = b }));
        Assert.Equal(("Skill_Sheild", b, b.Key), (cast.Skill, cast.Thing, cast.Key));
        cast.Thing = null;
        Assert.Equal((5, GridMgr.Inst.Grid2Postion(5)), (cast.Key, cast.Pos));
    }

    // A load brings back camps, cooldowns, a cast under way and its target, modifiers (and the teacher's watch, by OnAfterLoad).
    [Fact]
    public void FightsAndModifiersGoOnAfterALoad()
    {
        GameRun.NewGame("10");
        GameRun.Until(() => ModifierTest.Teacher() != null, 3000);
        // IDs are kept instead of references because the load builds new objects; Get looks each
        // one up again.
        int a = People()[0].ID, b = People()[1].ID, w = Wolf(People()[1]).ID;
        Npc Get(int id) => (Npc)ThingMgr.Instance.FindThingByID(id);
        // The same modifier added twice stacks: after the load Stack reads 2 and the property 1,
        // two stacks of 0.5.
        Get(a).AddModifier("Sys_FabaoPowerAdd", 0.5f);
        Get(a).AddModifier("Sys_FabaoPowerAdd", 0.5f);
        Assert.True(Get(a).CastSkill("DamageSkill_Teach", Get(w)));
        MainManager.Instance.Pause();
        MainManager.Instance.DoSave("fight");
        GameRun.Until(() => GameRun.Msg("存档完毕") != null, 300);
        // Setting LoadFile and reloading the GameWorld scene makes the world come up from that
        // save.
        GameWatch.Instance.LoadFile = "fight";
        SceneManager.LoadScene("GameWorld");
        GameRun.Frames(2);
        GameRun.Until(() => MainManager.Instance != null && MainManager.Instance.Runing, 5000);

        FightBody fb = Get(a).FightBody;
        // The cast started before the save is still running on the same target, and its cooldown
        // still reads 10.
        Assert.Equal(("DamageSkill_Teach", Get(w), 10f), (fb.Casting.Skill, fb.Casting.Thing, fb.GetSkillCD("DamageSkill_Teach")));
        Assert.Equal((true, true), (Camp(g_emFightCamp.Enemy).Contains(Get(w).FightBody), Camp(g_emFightCamp.Player).Contains(fb)));
        var m = Get(a).PropertyMgr.FindModifier("Sys_FabaoPowerAdd");
        Assert.Equal((2, 20f, 1f), (m.Stack, m.Duration, Get(a).GetProperty("NpcFight_FabaoPowerAddP")));
        GameRun.Until(() => Get(w).IsDeath, 300);

        Npc t = ModifierTest.Teacher(), biter = Wolf(Get(b));
        // Clearing the teacher's target means a new target can only come from the teacher reacting
        // to the biter's attack on b.
        t.FightBody.InterruptFight();
        biter.FightWith(Get(b));
        GameRun.Until(() => t.FightBody.Target != null, 600);
        Assert.Same(biter, t.FightBody.Target.BindThing);
    }
}
