namespace XiaWorld
{
    /// <summary>Faces a thing (or stays as it is) and waits. Params: thing to face or null, time.</summary>
    public class JobFaceIdle : JobBase
    {
        protected override void OnBegin()
        {
            Thing face = GetParam<Thing>(0, null);
            if (face != null && npc.view != null)
                npc.view.Face2Pos(face.Pos, false);
            Wait(GetFloat(1, 5f), null);
        }
    }
}
