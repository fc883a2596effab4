using System.Collections.Generic;
using System.Linq;
using XiaWorld;
using XiaWorld.Fight;
using Xunit;

public class MapTest
{
    [Fact]
    public void MapServicesFindPathsDropItemsMakeRoomsAndSpawn()
    {
        GameRun.NewGame("Taiyi", 0);
        Map map = World.Instance.map;
        GridMgr g = GridMgr.Inst;
        int start = map.BornCenter;
        // A rock blocks the way to its cell until it is mined out.
        var rock = ThingMgr.Instance.GetThingList(g_emThingType.Plant).First(p => p.def.Name == "RockBrown"
            && g.GetFourWay(p.Key).Any(n => map.PathFind(start, n) != null));
        Assert.Null(map.PathFind(start, rock.Key));
        ThingMgr.Instance.RemoveThing(rock);
        List<int> path = map.PathFind(start, rock.Key);
        Assert.Equal(rock.Key, path.Last());
        Assert.All(path, k => Assert.True(map.CheckGridWalkAble(k)));

        // A free 5x5 square of walkable ground for the rest.
        int mid = Enumerable.Range(0, g.GridCount).First(k => g.GetAroundGrid(k, 2).Count == 25
            && g.GetAroundGrid(k, 2).All(c => map.CheckGridWalkAble(c) && (map.Things.GetThingsAtGrid(c)?.Count ?? 0) == 0));
        // Items made of a stuff fall in stacks of MaxStack; plain ones fill a stack of their kind first.
        var swords = map.DropItems("Item_Sword", null, 3, mid, false, false);
        Assert.Equal(3, swords.Select(i => i.Key).Distinct().Count());
        Assert.All(swords, i => Assert.Equal(1, i.Count));
        var wheat = map.DropItems("Item_Wheat", null, 40, mid, false, false).Single();
        var more = map.DropItems("Item_Wheat", null, 30, wheat.Key, false, false);
        Assert.Equal(new[] { 50, 20 }, more.Select(i => i.Count));
        swords.Concat(more).ToList().ForEach(i => ThingMgr.Instance.RemoveThing(i));

        // Walls round the square make a room of the 3x3 inside, which a source outside does not
        // reach; taking a wall down opens it.
        var walls = g.GetAroundGrid(mid, 2).Except(g.GetAroundGrid(mid, 1))
            .Select(k => ThingMgr.Instance.AddBuilding(k, "Wall", map, "Item_GrayStone", true)).ToList();
        Assert.Equal(9, AreaMgr.Instance.CheckArea(mid, "Room").m_lisGrids.Count);
        int outside = mid + 3;
        map.Effect.AddEffectSource(outside, g_emMapEffectKind.Beauty, 40f, 0.9f);
        Assert.True(map.Effect.GetEffect(outside + 1, g_emMapEffectKind.Beauty) > 0f);
        Assert.Equal(0f, map.Effect.GetEffect(mid, g_emMapEffectKind.Beauty));
        ThingMgr.Instance.RemoveThing(walls[2]);
        Assert.Null(AreaMgr.Instance.CheckArea(mid, "Room"));
        // Five equal elements on a cell give each element the same power for practice.
        var five = new[] { g_emElementKind.Jin, g_emElementKind.Mu, g_emElementKind.Shui, g_emElementKind.Huo, g_emElementKind.Tu };
        foreach (var e in five)
        {
            map.Effect.SetEffectBase(mid, (g_emMapEffectKind)System.Enum.Parse(typeof(g_emMapEffectKind), e.ToString()), 2f);
        }
        Assert.Single(five.Select(e => map.GetElementPower(mid, e)).Distinct());

        // Lightning hurts what stands on the cell, sets it on fire and shows a bolt.
        float hp = walls[0].Health;
        map.StrikePoint(walls[0].Key);
        Assert.True(walls[0].Health < hp && map.Spread.GetFire(walls[0].Key) > 0);
        Assert.NotEmpty(MapRender.Instance.Strikes);

        // A delayed joiner arrives at the map's edge in its time; a god animal guards a grid
        // instead of attacking.
        var before = ThingMgr.Instance.GetThingList(g_emThingType.Npc).ToList();
        map.AddDelayJoiner("Human", 1, 0, 2f);
        Assert.True(map.AddGodAnimal("Wolf", 100f));
        GameRun.Until(() => ThingMgr.Instance.GetThingList(g_emThingType.Npc).Except(before).Count() == 2, 600);
        var come = ThingMgr.Instance.GetThingList(g_emThingType.Npc).Except(before).Cast<Npc>().ToList();
        Npc joiner = come.Single(n => n.def.Name == "Human");
        Assert.True(joiner.Rank == g_emNpcRank.Joiner && joiner.HasSpecialFlag(g_emNpcSpecailFlag.WaitHelping));
        Npc wolf = come.Single(n => n.def.Name == "Wolf");
        Assert.True(wolf.Camp == g_emFightCamp.Enemy && !wolf.FightBody.IsAttacker && wolf.BornGrid != 0);
    }
}
