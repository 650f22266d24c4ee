/*
 * Wraps stopwatch start, stop, reset and elapsed milliseconds behind an interface.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IStopwatch
    {
        long ElapsedMilliseconds { get; }

        void Reset();
        void Start();
        void Stop();
    }
}
