/*
 * Feeds throttling-pool activity into a stats model, which is registered with the stats controller
 * when that service exists. Only executed items and waiting-count changes are recorded; the other
 * increment calls do nothing. The model's four values are read from the shared StatState that
 * these calls update.
 */
using System.Threading;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.Throttling
{
	public class ResourcePoolLogger : IPartitionedPoolLogger, IPoolLogger
	{
		private StatModel<StatState> Stat;
		private StatState State;

		public ResourcePoolLogger(string name)
		{
			Stat = new ModelBuilder<StatState>()
				.Module("ResourcePool")
				.Name(name)
				.AppendKeyValue("Name", m => m.Name2)
				.AppendKeyValue("ExecutionRate", m => m.ExecutionRateCounter.SampleRate())
				.AppendKeyValue("QueueRate", m => m.QueueRateCounter.SampleRate())
				.AppendKeyValue("QueueSize", m => m.WaitingCount)
				.BuildStatModel();

			var statsInstance = CalnoRix.Services.ServiceDirector.TryGetService<IStatsController>();
			// If no IStatsController is found, the model is still built and updated but never
			// registered.
			statsInstance?.AddStat(Stat);
			State = Stat.State;
			State.Name2 = name;
		}

		public virtual void IncrementExecutedItems(int v)
		{
			State.ExecutionRateCounter.Increment(v);
		}

		public virtual void IncrementExecutionWaitingList(int count)
		{
		}

		public virtual void IncrementPartitions(int count)
		{
		}

		public virtual void IncrementQueueOrRunning(int count)
		{
		}

		public virtual void IncrementRunning(int count)
		{
		}

		public virtual void IncrementWaitingCount(int count)
		{
			// Interlocked keeps concurrent adds consistent, and a negative count shrinks
			// QueueSize.
			var _ = Interlocked.Add(ref State.WaitingCount, count);
			// Only additions feed the queue rate: +3 adds 3 there, while -3 only lowers QueueSize.
			if (count > 0)
			{
				State.QueueRateCounter.Increment(count);
			}
		}

		private class StatState
		{
			public string Name2;
			public int WaitingCount;
			public RateCounter ExecutionRateCounter = new RateCounter();
			public RateCounter QueueRateCounter = new RateCounter();
		}
	}
}
