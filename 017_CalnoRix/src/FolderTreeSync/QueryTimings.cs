/*
 * Holds timing figures for one query's steps, plus the count of items scanned.
 */
namespace FolderTreeSync
{
	internal class QueryTimings
	{
		public double GetPermissions { get; set; }

		public double ScannDB { get; set; }

		public int ScannedItems { get; set; }

		public double FilterByPermissions { get; set; }

		public double PageingTime { get; internal set; }
	}
}
