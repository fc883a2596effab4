namespace XiaWorld
{
    /// <summary>Stays put for a time playing an animation. Params: time, anim, desc.</summary>
    public class JobIdle : JobBase
    {
        protected override void OnBegin()
        {
            Desc = GetParam<string>(2, "发呆");
            Wait(GetFloat(0, 5f), GetParam<string>(1, null), Desc);
        }
    }
}
