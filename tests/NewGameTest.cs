using System.Collections.Generic;
using System.Linq;
using XiaWorld;
using Xunit;

public class NewGameTest
{
    // Every cell's terrain and plant: the map a seed makes.
    static string MapPrint()
    {
        Map map = World.Instance.map;
        return string.Join(",", Enumerable.Range(0, GridMgr.Inst.GridCount).Select(k =>
            map.Terrain.GetTerrain(k).Name + map.Things.GetThingAtGrid(k, g_emThingType.Plant)?.def.Name));
    }

    [Fact]
    public void StartMakesA96MapWithItsThingsAndTheSameSeedRepeatsIt()
    {
        GameRun.NewGame("Taiyi", 0);
        Map map = World.Instance.map;
        Assert.Equal(96, map.Size);
        Assert.Equal(96 * 96, GridMgr.Inst.GridCount);
        var kinds = Enumerable.Range(0, GridMgr.Inst.GridCount).Select(k => map.Terrain.GetTerrain(k).Name).ToHashSet();
        Assert.Superset(new HashSet<string> { "Soil", "FertileSoil", "ShallowWater", "Mud", "WetLand", "StoneLand", "LingSoil" }, kinds);
        // Ore and rock stand on the map as mine plants; the biome's plants and animals are there.
        var plants = ThingMgr.Instance.GetThingList(g_emThingType.Plant).Where(p => p.AtG).Select(p => p.def.Name).ToHashSet();
        Assert.Superset(new HashSet<string> { "RockBrown", "Grass", "TreePine", "Lotus" }, plants);
        Assert.Contains(plants, p => ThingMgr.Instance.GetDef(g_emThingType.Plant, p).Plant.Kind == g_emPlantKind.Mine && p != "RockBrown");
        var npcs = ThingMgr.Instance.GetThingList(g_emThingType.Npc).Cast<Npc>().Where(n => n.AtG).ToList();
        Assert.Contains(npcs, n => n.def.Name == "Rabbit" && n.Camp == XiaWorld.Fight.g_emFightCamp.None);
        // The biome's begin items lie by the born centre, a count of 0 being one full stack.
        foreach (var begin in map.Biomedef.BeginItem)
        {
            var stacks = ThingMgr.Instance.GetThingList(g_emThingType.Item).Cast<ItemThing>().Where(i => i.def.Name == begin.Name).ToList();
            Assert.Equal(begin.Count > 0 ? begin.Count : stacks[0].def.MaxStack, stacks.Sum(i => i.Count));
            Assert.All(stacks, i => Assert.True(i.AtG && GridMgr.Inst.sqrDistance(i.Key, map.BornCenter) <= 8));
        }
        // The disciples confirmed with OK; the menu released, the camera and fog on, the world running.
        Assert.Equal(3, map.Things.GetPlayerActiveNpcs().Count);
        Assert.Null(Wnd_MainMenu.Instance);
        Assert.True(MapCamera.Instance.MainCamera.enabled && MapRender.Instance.Fog.enabled);
        Assert.True(World.Instance.IsStart && MainManager.Instance.Runing);

        string first = MapPrint();
        GameRun.NewGame("Kunlun", 0);
        Assert.NotEqual(first, MapPrint());
        GameRun.NewGame("Taiyi", 0);
        Assert.Equal(first, MapPrint());
    }
}
