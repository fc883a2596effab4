using System.Linq;
using UnityEngine;
using XiaWorld;
using Xunit;

public class NewGameTest
{
    [Fact]
    public void Probe()
    {
        GameRun.NewGame("abc", 0);
        Map map = World.Instance.map;
        System.Console.WriteLine("size " + map.Size + " frames " + Time.frameCount + " t " + Time.time);
    }
}
