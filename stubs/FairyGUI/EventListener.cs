// Stand-in for FairyGUI's event types (EventCallback0, EventCallback1, EventContext,
// EventListener): listeners kept in the order they were added; Call invokes the capture
// listeners, then the object's own reaction (a button toggling, a list selecting its item), then
// the listeners. Nothing bubbles to parents.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace FairyGUI
{
    public delegate void EventCallback0();

    public delegate void EventCallback1(EventContext context);

    public class EventContext
    {
        public object sender;

        public object data;
    }

    public class EventListener
    {
        private readonly object _owner;

        private readonly List<Delegate> _callbacks = new List<Delegate>();

        private readonly List<EventCallback1> _captures = new List<EventCallback1>();

        // What the owner itself does when the event happens, before the listeners run.
        internal Action<EventContext> builtin;

        public EventListener(object owner)
        {
            _owner = owner;
        }

        // The priority makes `Add(delegate { ... })`, which fits both kinds, take the plain one.
        [OverloadResolutionPriority(1)]
        public void Add(EventCallback0 callback)
        {
            _callbacks.Remove(callback);
            _callbacks.Add(callback);
        }

        public void Add(EventCallback1 callback)
        {
            _callbacks.Remove(callback);
            _callbacks.Add(callback);
        }

        public void Remove(EventCallback0 callback)
        {
            _callbacks.Remove(callback);
        }

        public void AddCapture(EventCallback1 callback)
        {
            _captures.Remove(callback);
            _captures.Add(callback);
        }

        public void RemoveCapture(EventCallback1 callback)
        {
            _captures.Remove(callback);
        }

        public void Call()
        {
            Call(null);
        }

        public void Call(object data)
        {
            EventContext context = new EventContext();
            context.sender = _owner;
            context.data = data;
            foreach (EventCallback1 capture in _captures.ToArray())
            {
                capture(context);
            }
            if (builtin != null)
            {
                builtin(context);
            }
            foreach (Delegate callback in _callbacks.ToArray())
            {
                EventCallback1 callback1 = callback as EventCallback1;
                if (callback1 != null)
                {
                    callback1(context);
                }
                else
                {
                    ((EventCallback0)callback)();
                }
            }
        }
    }
}
