using System;
using System.Threading;
using System.Diagnostics;


namespace CalnoRix.ZalriVio.Client.Records.Associations
{
	/// <summary>
	/// Used to measure average hit rates. Typically used to count messages enqueued/dequeued per second...
	/// </summary>
	public class RateTracker
	{
		/// <summary>
		/// Rate is the count of samples divided by the time since sampleStart. For example, 500
		/// samples over 2500 ms gives 200 per second.
		/// </summary>
		double sampleStart;
		Stopwatch sw;
		int samples;
		long total;
		bool autoReset = true;
		double autoResetThresh = 10000.0D;

		public RateTracker(Stopwatch sw)
		{
			this.sw = sw;
			this.sampleStart = sw.Elapsed.TotalMilliseconds;
			this.AutoReset = true;
		}



		/// <summary>
		/// Controls whether or not the sample time is reset to 0 after a period of 10 Sec.
		/// If this is not done, the acqurierd rates will not reflect current activity
		/// </summary>
		public bool AutoReset
		{
			get { return autoReset; }
			set { autoReset = value; }
		}



		public void Increment()
		{
			var x = Interlocked.Increment(ref total);
			Interlocked.Increment(ref samples);

		}

		/// <summary>
		/// Returns the average count per ms-long unit since sampleStart; it returns 0 when no time
		/// has elapsed, which avoids dividing by zero.
		/// </summary>
		double _perMs(double ms)
		{
			double tSpan = (sw.Elapsed.TotalMilliseconds - sampleStart);
			if (tSpan == 0)
				return 0;


			// The count is read before any reset, so the call that starts a new window still
			// reports the rate of the old one.
			int lSamples = this.samples;
			// After more than 10 s the window restarts, so later rates reflect only recent
			// activity; Total is never reset.
			if (AutoReset && tSpan > autoResetThresh)
			{
				this.sampleStart = sw.Elapsed.TotalMilliseconds;
				var x = Interlocked.Exchange(ref this.samples, 0);
			}

			
			return lSamples /( tSpan/ms);
		}

		public double PerSec()
		{
			var current = _perMs(1000);
			Peak = Math.Max(current, Peak);
			return current;
		}

		public double Peak { get; private set; } = 0;

		public void Reset()
		{
			this.sampleStart = sw.Elapsed.TotalMilliseconds;
			var x = Interlocked.Exchange(ref this.samples, 0);
		}

		public long Total
		{
			get { return total; }
		}
	}
}
