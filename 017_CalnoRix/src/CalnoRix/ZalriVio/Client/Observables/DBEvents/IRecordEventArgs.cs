using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
	/// <summary>
	/// An interface for all kind of events - the MonitorSchemaEventArgs, FolderEventArgs, etc.
	/// </summary>
	public interface IRecordEventArgs
	{
		/// <summary>
		/// Record the event is about.
		/// </summary>
		paRecord Record { get; }
		/// <summary>
		/// Connectivity state the event reports.
		/// </summary>
		bool Connectivity { get; set; }
		DateTime UpdateTime { get; set; }
		/// <summary>
		/// Names of the properties this event changed.
		/// </summary>
		ICollection<string> AffectedProperties { get; }
		EventTypeEnum EventType { get; set; }
        // is this change assured to be based on data stored in old Events snapshot
        bool IsFromSnapshot{ get; set; }
	}
}
