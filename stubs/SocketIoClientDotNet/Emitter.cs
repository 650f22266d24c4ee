// Stands in for EngineIoClientDotNet's event emitter (Quobject.EngineIoClientDotNet.ComponentEmitter):
// listeners by event name, called in the order they were added.
using System;
using System.Collections.Generic;

namespace Quobject.EngineIoClientDotNet.ComponentEmitter
{
    public interface IListener
    {
        void Call(params object[] args);
    }

    public class Emitter
    {
        private readonly Dictionary<string, List<IListener>> _listeners = new Dictionary<string, List<IListener>>();

        private class ActionListener : IListener
        {
            private readonly Action<object[]> _fn;
            public ActionListener(Action<object[]> fn) { _fn = fn; }
            public void Call(params object[] args) { _fn(args); }
        }

        public Emitter On(string eventString, IListener fn)
        {
            lock (_listeners)
            {
                if (!_listeners.TryGetValue(eventString, out var list))
                    _listeners[eventString] = list = new List<IListener>();
                list.Add(fn);
            }
            return this;
        }

        public Emitter On(string eventString, Action fn)
        {
            return On(eventString, new ActionListener(args => fn()));
        }

        public Emitter On(string eventString, Action<object> fn)
        {
            return On(eventString, new ActionListener(args => fn(args.Length > 0 ? args[0] : null)));
        }

        /// <summary>Removes every listener of every event.</summary>
        public Emitter Off()
        {
            lock (_listeners) _listeners.Clear();
            return this;
        }

        public bool HasListeners(string eventString)
        {
            lock (_listeners) return _listeners.TryGetValue(eventString, out var list) && list.Count > 0;
        }

        /// <summary>Calls the event's listeners here, with the given arguments.</summary>
        public virtual Emitter Emit(string eventString, params object[] args)
        {
            IListener[] listeners;
            lock (_listeners)
            {
                if (!_listeners.TryGetValue(eventString, out var list)) return this;
                listeners = list.ToArray();
            }
            foreach (var listener in listeners)
                listener.Call(args);
            return this;
        }
    }
}
