/*
 * Checks that NpcStoryDefine picks hour phrases from the world's clock and action words by key,
 * with a generic fallback for unknown actions.
 */
using XiaWorld;
using Xunit;

public class NpcStoryDefineTest
{
    [Fact]
    public void TextsForTheHourAndForAnAction()
    {
        // The texts read the hour of the running world.
        new EventMgr().Init();
        var world = new World();
        world.SetDay(1, 12f);
        // Repeated draws must each land in the noon set, whichever variant comes up.
        for (int i = 0; i < 20; i++)
        {
            Assert.Contains(NpcStoryDefine.GetTimeDesc(), "午时,日中之时,正午之时,响午时分".Split(','));
        }
        // Half an hour past midnight falls in the midnight set.
        world.SetDay(1, 0.5f);
        Assert.Contains(NpcStoryDefine.GetTimeDesc(), "子时,子夜时分,三更时分,夜半时分,夜深之时,万籁俱静".Split(','));

        Assert.Equal("治疗", NpcStoryDefine.GetObjAction("treat"));
        Assert.DoesNotContain(NpcStoryDefine.GetDescAction("treat"), new[] { "治疗" });
        // An unknown action falls back to the generic work texts.
        Assert.Equal("工作", NpcStoryDefine.GetObjAction("no such action"));
        Assert.NotEmpty(NpcStoryDefine.GetDescAction("no such action"));
        // An empty key yields null rather than a fallback.
        Assert.Null(NpcStoryDefine.GetNpcStoryOther(""));
        Assert.Contains(NpcStoryDefine.GetNpcStoryOther("feeling"), new[] { "舒服", "开心" });
    }
}
