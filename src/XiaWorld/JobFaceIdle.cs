namespace XiaWorld
{
    /// <summary>Faces a thing (or stays as it is) and waits. Params: thing to face or null, time, desc.</summary>
    public class JobFaceIdle : JobBase
    {
        protected override void OnBegin()
        {
            Desc = GetParam<string>(2, "发呆");
            Thing face = GetParam<Thing>(0, null);
            if (face != null && npc.view != null)
                npc.view.Face2Pos(face.Pos, false);
            Wait(GetFloat(1, 5f), null, Desc);
        }
    }
}
