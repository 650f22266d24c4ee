using System;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Logging
{
    /// <summary>
    /// Remembers the messages reported lately, so that one repeated many times is passed on once a
    /// window. Entries older than the window are purged every purge interval.
    /// </summary>
    public class ThrottledLogger
    {
        private readonly TimeSpan _window;
        private readonly TimeSpan _purgeInterval;
        private readonly ConcurrentDictionary<string, DateTime> _seen = new ConcurrentDictionary<string, DateTime>();
        private DateTime _lastPurge = DateTime.UtcNow;

        public ThrottledLogger(TimeSpan window, TimeSpan purgeInterval)
        {
            _window = window;
            _purgeInterval = purgeInterval;
        }

        /// <summary>
        /// True when the message was already reported within the window; otherwise it is recorded
        /// now and false is returned.
        /// </summary>
        public bool ContainsMessage(string message)
        {
            var now = DateTime.UtcNow;
            if (now - _lastPurge >= _purgeInterval)
            {
                _lastPurge = now;
                foreach (var entry in _seen)
                {
                    if (now - entry.Value >= _window)
                        _seen.TryRemove(entry.Key, out _);
                }
            }

            if (_seen.TryGetValue(message, out var last) && now - last < _window)
                return true;

            _seen[message] = now;
            return false;
        }
    }
}
