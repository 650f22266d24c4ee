/*
 * Wraps a one-shot System.Timers.Timer and records when it was last started, so callers can ask
 * when it will fire next.
 */
using System;
using System.Timers;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
	public class ExpirationTimer : IExpirationTimer, IDisposable
	{
		private readonly Timer _timer;
		private DateTime? _startTime;

		public ExpirationTimer(double interval)
		{
			_timer = new Timer(interval)
			{
				AutoReset = false
			};
		}

		public double Interval => _timer.Interval;

		public void Restart()
		{
			Stop();
			Start();
		}

		public event ElapsedEventHandler Elapsed
		{
			add
			{
				_timer.Elapsed += value;
			}
			remove
			{
				_timer.Elapsed -= value;
			}
		}

		public void Start()
		{
			_startTime = DateTime.UtcNow;
			_timer.Start();
		}

		public void Stop()
		{
			_timer.Stop();
			_startTime = null;
		}

		/// <summary>
		/// This is null while stopped. For example, a start at time T with an interval of 30000
		/// gives T plus 30 seconds.
		/// </summary>
		public DateTime? NextElapsedTime => _startTime?.AddMilliseconds(_timer.Interval);

		public void Dispose()
		{
			_timer?.Dispose();
		}
	}
}
