// Stand-in for the Unity engine: coroutines and the things they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait
        {
            Frame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Operation
        }

        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        Wait m_Wait;
        int m_Frame;
        double m_Until;
        AsyncOperation m_Operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready(bool fixedStep, bool endOfFrame)
        {
            switch (m_Wait)
            {
                case Wait.FixedUpdate:
                    return fixedStep;
                case Wait.EndOfFrame:
                    return endOfFrame;
            }
            if (fixedStep || endOfFrame)
            {
                return false;
            }
            switch (m_Wait)
            {
                case Wait.Seconds:
                    return Time.Now >= m_Until - 1e-6;
                case Wait.Operation:
                    return m_Operation.isDone;
                default:
                    return m_Frame < Time.frameCount;
            }
        }

        // Runs the routine to its next wait; a yielded IEnumerator (a CustomYieldInstruction too) runs nested.
        internal void Step()
        {
            while (m_Stack.Count > 0 && !m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                // Any other yielded object resumes on the next frame here, including a Coroutine,
                // which Unity instead waits on until it finishes.
                m_Frame = Time.frameCount;
                m_Wait = Wait.Frame;
                if (current is WaitForSeconds seconds)
                {
                    m_Wait = Wait.Seconds;
                    m_Until = Time.Now + seconds.m_Seconds;
                }
                else if (current is WaitForFixedUpdate)
                {
                    m_Wait = Wait.FixedUpdate;
                }
                else if (current is WaitForEndOfFrame)
                {
                    m_Wait = Wait.EndOfFrame;
                }
                else if (current is AsyncOperation operation)
                {
                    m_Wait = Wait.Operation;
                    m_Operation = operation;
                }
                return;
            }
            m_Done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Seconds;
        double m_Until = -1;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                // The deadline is measured on s_Unscaled, which the engine loop advances by a
                // fixed amount per frame, whereas Unity's WaitForSecondsRealtime reads the real
                // clock.
                if (m_Until < 0)
                {
                    m_Until = Time.s_Unscaled + m_Seconds;
                }
                if (Time.s_Unscaled < m_Until - 1e-6)
                {
                    return true;
                }
                m_Until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        // For the stand-ins that do the work (Resources): marks the operation done.
        internal void Complete()
        {
            isDone = true;
        }
    }
}
