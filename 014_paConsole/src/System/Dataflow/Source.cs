using System.Collections.Generic;

namespace System.Dataflow
{
    /// <summary>
    /// A value that its subscribers follow: a subscriber gets the current value when it
    /// subscribes, and again each time the source delivers.
    /// </summary>
    public abstract class Source<T>
    {
        private readonly List<Action<T>> _targets = new List<Action<T>>();

        public abstract T Value { get; }

        public void Subscribe(Action<T> target)
        {
            _targets.Add(target);
            target(Value);
        }

        /// <summary>
        /// Reads the value and hands it to every subscriber, in the order they subscribed.
        /// </summary>
        public void Deliver()
        {
            T value = Value;
            foreach (var target in _targets.ToArray())
                target(value);
        }
    }
}
