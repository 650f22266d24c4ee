/*
 * Awaits a collection of tasks in consecutive slices of batchSize and stores each slice's results
 * under its zero-based batch index. A slice whose tasks fault is logged and skipped, and the
 * optional delay follows every slice.
 */
namespace AwsCollector
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	internal class BatchRunner
	{
		public BatchRunner()
		{
		}

		private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		public async Task<Dictionary<int, ICollection<TResult>>> RunInBatchesAsync<TResult>(ICollection<Task<TResult>> operations, int batchSize, TimeSpan? delayBetweenBatches = default)
		{
			var dict = new Dictionary<int, ICollection<TResult>>();
			if (operations == null) throw new ArgumentException("Operations list must not be null");
			// For example, 10 operations with batchSize 3 give Ceiling(3.33) = 4 batches, and the
			// last one holds a single task.
			var nBatchesRequired = (int)Math.Ceiling((double)operations.Count / (double)batchSize);
			for (var i = 0; i < nBatchesRequired; i++)
			{
				var batch = operations.Skip(i * batchSize).Take(batchSize).ToList();
				try
				{
					var entries = await Task.WhenAll(batch);
					dict.Add(i, entries);
				}
				catch (Exception e)
				{
					// A failed batch adds no key to the dictionary, so callers can find gaps in
					// the indices.
					Logger.Warn(String.Format("Batch {0}/{1} has been failed. Message: {2}", i + 1, nBatchesRequired, e.Message), e);
				}
				await Task.Delay(delayBetweenBatches ?? TimeSpan.Zero);
			}
			return dict;
		}
	}
}
