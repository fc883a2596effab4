using System.Collections;
using XiaWorld.SaveLoad;

/// <summary>
/// A game subsystem driven by MainManager: Init once (one manager a frame, in registration order),
/// PreRun before the world starts, Step every fixed step (while paused only when PauseUpdate is
/// set), Save into / Load from the one SL_GAME record, Destroy in reverse order.
/// </summary>
public abstract class IManagerModule
{
    public bool PauseUpdate;

    public virtual void Init()
    {
    }

    public virtual void PreRun()
    {
    }

    public virtual void Step(float dt)
    {
    }

    public virtual void Save(SL_GAME data)
    {
    }

    public virtual IEnumerator Load(SL_GAME data)
    {
        yield break;
    }

    public virtual void AfterLoad(SL_GAME data)
    {
    }

    public virtual void AfterLoad2(SL_GAME data)
    {
    }

    public virtual void Destroy()
    {
    }
}
