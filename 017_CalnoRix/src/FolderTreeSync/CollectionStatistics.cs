/*
 * Holds counters and timings for periodic collection runs as plain settable properties with no
 * logic of its own, so the calling code must update and read them. Timestamps stay null until a
 * run of that kind is recorded, and every count and time starts at zero. Each entity has full-run
 * figures, and some also have incremental ones.
 */
using System;

namespace FolderTreeSync
{
    /// <summary>
    /// This class collects statistics on Citrix Monitor service periodic events
    /// </summary>
	internal class CollectionStatistics : ConnectionDetails
	{
		// Infra

		public DateTime? LastFullCollectionTime { get; set; }
		/// <summary>
		/// Null means no incremental collection has been recorded yet; the null initializer is also
		/// the default for a nullable type, as with the full-collection time above.
		/// </summary>
		public DateTime? LastIncrementalCollectionTime { get; set; } = null;
		public DateTime? LastErrorCollectionTime { get; set; } = null;
		/// <summary>
		/// These are float totals, and nothing here fixes their unit, so any reader must assume the
		/// unit the writer used.
		/// </summary>
		public float FullReloadTime { get; set; } = 0;
		public float IncrementalReloadTime { get; set; } = 0;

		// Metrics per entity

		public int ApplicationsFullRequests { get; set; } = 0;
		public int ApplicationsIncrementalRequests { get; set; } = 0;
		public float ApplicationsFullTime { get; set; } = 0;
		public float ApplicationsIncrementalTime { get; set; } = 0;

		public int ApplicationInstancesFullRequests { get; set; } = 0;
		public int ApplicationInstancesIncrementalRequests { get; set; } = 0;
		public float ApplicationInstancesFullTime { get; set; } = 0;
		public float ApplicationInstancesIncrementalTime { get; set; } = 0;

		/// <summary>
		/// Catalogs, cloud connectors, delivery groups and resource locations keep only full-run
		/// figures; no incremental pair exists for them.
		/// </summary>
		public int CatalogsFullRequests { get; set; } = 0;
		public float CatalogsFullTime { get; set; } = 0;

		public int CloudConnectorsFullRequests { get; set; } = 0;
		public float CloudConnectorsFullTime { get; set; } = 0;

		public int DeliveryGroupsFullRequests { get; set; } = 0;
		public float DeliveryGroupsFullTime { get; set; } = 0;

		public int MachinesFullRequests { get; set; } = 0;
		public int MachinesIncrementalRequests { get; set; } = 0;
		public float MachinesFullTime { get; set; } = 0;
		public float MachinesIncrementalTime { get; set; } = 0;

		public int ResourceLocationsFullRequests { get; set; } = 0;
		public float ResourceLocationsFullTime { get; set; } = 0;

		public int SessionsFullRequests { get; set; } = 0;
		public int SessionsIncrementalRequests { get; set; } = 0;
		public float SessionsFullTime { get; set; } = 0;
		public float SessionsIncrementalTime { get; set; } = 0;

		public int ConnectionFailureLogsFullRequests { get; set; } = 0;
		public int ConnectionFailureLogsIncrementalRequests { get; set; } = 0;
		public float ConnectionFailureLogsFullTime { get; set; } = 0;
		public float ConnectionFailureLogsIncrementalTime { get; set; } = 0;

		/// <summary>
		/// Request counts and times are stored apart, so a per-request average has to be derived by
		/// the reader, for example 4 requests and a time of 2 give 0.5 each, and a zero count must
		/// be checked first.
		/// </summary>
		public int ConnectionsFullRequests { get; set; } = 0;
		public int ConnectionsIncrementalRequests { get; set; } = 0;
		public float ConnectionsFullTime { get; set; } = 0;
		public float ConnectionsIncrementalTime { get; set; } = 0;
	}
}
