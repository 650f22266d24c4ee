/*
 * Requests stress invalidation for one record in a given table, optionally limited to specific
 * counters, with a reason that defaults to SettingsChanged.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
	internal class StressDBUpdate : DBUpdate
	{
		private string _tableName;

		private string _recordID;

		private IEnumerable<string> _specificCounters;
		/// <summary>
		/// A null specificCounters stays null; it is not replaced by an empty list.
		/// </summary>
		public StressDBUpdate(string tableName, string recordID, IEnumerable<string> specificCounters = null, SeverityUpdateReason reason = SeverityUpdateReason.SettingsChanged)
			: base()
		{
			_tableName = tableName;
			RecordID = recordID;
			SpecificCounters = specificCounters;
			Reason = reason;
		}

		public override string TableName => _tableName;

		public string RecordID
		{
			get
			{
				return _recordID;
			}
			private set
			{
				_recordID = value;
			}
		}

		public IEnumerable<string> SpecificCounters
		{
			get
			{
				return _specificCounters;
			}
			private set
			{
				_specificCounters = value;
			}
		}

		/// <summary>
		/// Unlike the other members, Reason can be changed after construction.
		/// </summary>
		public SeverityUpdateReason Reason { get; set; }

		public override DBUpdateType UpdateType => DBUpdateType.StressInvalidation;
	}
}
