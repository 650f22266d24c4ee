/*
 * Holds one category setting that the watcher reads from or saves to the registry; IsConfigured
 * keeps only entries that have both a Table and a Name.
 */
namespace CalnoRix.ZalriVio.Client
{
	using CalnoRix.ZalriVio.Schema.Expressions;
	using CalnoRix.ZalriVio.Schema;

	public class PerformaceCounterWatcherCategory
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public string Table { get; set; }

		public string InstanceFormat { get; set; }

		public bool IsSingleton { get; set; }

		public string Filter { get; set; }

		public string[] Counters { get; set; }

		internal bool IsConfigured()
		{
			return !string.IsNullOrEmpty(Table)
				&& !string.IsNullOrEmpty(Name);
		}
	}
}
