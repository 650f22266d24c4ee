using System;
using System.Timers;

namespace Auditing.Interfaces
{
    /// <summary>
    /// A timer that raises TimerElapsed every IntervalMilliseconds between Start and Stop.
    /// </summary>
    public interface ITimer : IDisposable
    {
        event ElapsedEventHandler TimerElapsed;

        int IntervalMilliseconds { set; }

        void Start();

        void Stop();
    }
}
