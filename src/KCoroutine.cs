using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Coroutines stepped on the game's fixed step (GameMain.FixedUpdate calls Tick): each Tick runs
/// every routine to its next yield; a yielded IEnumerator (a nested routine, a KWaitForSeconds, a
/// WaitUntil) runs inside it until it ends.
/// </summary>
public static class KCoroutine
{
    static readonly List<Stack<IEnumerator>> s_Routines = new List<Stack<IEnumerator>>();

    public static void StartCoroutine(IEnumerator routine)
    {
        var stack = new Stack<IEnumerator>();
        stack.Push(routine);
        s_Routines.Add(stack);
    }

    public static void Tick()
    {
        foreach (var stack in s_Routines.ToArray())
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator inner)
                    stack.Push(inner);
                break;
            }
            if (stack.Count == 0)
                s_Routines.Remove(stack);
        }
    }
}
