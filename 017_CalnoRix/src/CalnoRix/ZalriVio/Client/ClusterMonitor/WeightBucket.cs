/*
 * Accumulates float weights as fixed-point longs with two decimal places.
 */
using System.Threading;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public class WeightBucket
	{
		public WeightBucket()
		{
		}

		public void AddWeight(float value)
		{
			// For example, 1.234 becomes 123.4, which is truncated to 123, so GetValue returns
			// 1.23.
			long x = (long)(value * (float)this.factor);
			long newCurrentSum = Interlocked.Add(ref this.currentSum, x);
		}

		public float GetValue()
		{
			return (float)this.currentSum / (float)this.factor;
		}

		private long currentSum;

		private long factor = 100L;

		public object SyncRoot = new object();
	}
}
