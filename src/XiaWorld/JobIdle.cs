namespace XiaWorld
{
    /// <summary>Stays put for a time playing an animation. Params: time, anim.</summary>
    public class JobIdle : JobBase
    {
        protected override void OnBegin()
        {
            Wait(GetFloat(0, 5f), GetParam<string>(1, null));
        }
    }
}
