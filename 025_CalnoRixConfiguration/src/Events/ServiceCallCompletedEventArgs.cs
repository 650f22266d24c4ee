using System;
using System.Diagnostics;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// One call to the configuration service and how long it took.
	/// </summary>
	public class ServiceCallCompletedEventArgs : EventArgs
	{
		private readonly Stopwatch _watch = new Stopwatch();

		public string MethodName { get; private set; }

		public DateTime StartTime { get; private set; }

		public TimeSpan TotalElapsed
		{
			get { return _watch.Elapsed; }
		}

		public void Start(string methodName)
		{
			MethodName = methodName;
			StartTime = DateTime.UtcNow;
			_watch.Restart();
		}

		public void Stop()
		{
			_watch.Stop();
		}
	}
}
