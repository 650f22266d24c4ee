/*
 * Adapts Stopwatch to IStopwatch by forwarding each interface member explicitly to the base class,
 * so IStopwatch callers get a real timer.
 */
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public class StopwatchWrapper : Stopwatch, IStopwatch
	{
		long IStopwatch.ElapsedMilliseconds => base.ElapsedMilliseconds;

		void IStopwatch.Reset()
		{
			Reset();
		}

		void IStopwatch.Start()
		{
			Start();
		}

		void IStopwatch.Stop()
		{
			Stop();
		}
	}
}
