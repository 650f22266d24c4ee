using System;
using System.Threading;

namespace ObviNex.API.Model
{
    /// <summary>
    /// Carries the current <see cref="CollectionMode"/> through an async flow.
    /// <see cref="Current"/> falls back to <see cref="CollectionMode.Full"/> when no scope is active.
    ///
    /// Scoped with AsyncLocal so concurrent async flows do not clobber each other.
    /// </summary>
    public static class CollectionModeScope
    {
        /// <summary>
        /// Nullable so "no scope" stays distinct from an explicit mode.
        /// </summary>
        private static readonly AsyncLocal<CollectionMode?> _current = new AsyncLocal<CollectionMode?>();

        public static CollectionMode Current => _current.Value ?? CollectionMode.Full;

        public static IDisposable Begin(CollectionMode mode)
        {
            // Saving the old value, not null, lets nested scopes unwind to the enclosing mode
            // instead of dropping back to Full.
            var prev = _current.Value;
            _current.Value = mode;
            return new Restore(prev);
        }

        private sealed class Restore : IDisposable
        {
            private readonly CollectionMode? _prev;
            public Restore(CollectionMode? prev) => _prev = prev;
            /// <summary>
            /// Dispose out of nesting order restores whatever that scope saw at Begin, so later
            /// scopes can be undone.
            /// </summary>
            public void Dispose() => _current.Value = _prev;
        }
    }
}
