using System.Collections.Generic;
using System.Linq;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client.Records
{
	/// <summary>
	/// Represents a map that builds the collecion of severity/record
	/// </summary>
	public class ResourceSeverityDistribution
	{
		#region Members

		Dictionary<eRecordSeverityLevel, paRecordCollection> records = new Dictionary<eRecordSeverityLevel, paRecordCollection>();

		#endregion Members 

		#region ctor

		public ResourceSeverityDistribution()
		{
            // Adding all the severity types to the dictionary in order to have the severities order
            records[eRecordSeverityLevel.Critical] = new paRecordCollection();
            records[eRecordSeverityLevel.Low] = new paRecordCollection();
            records[eRecordSeverityLevel.Medium] = new paRecordCollection();
            records[eRecordSeverityLevel.High] = new paRecordCollection();
		}

		#endregion ctor

		#region Properties

		/// <summary>
		/// A level not added in the constructor, such as None, gets a new empty collection on every
		/// call; it is not kept in the map, so anything added to it is not kept either.
		/// </summary>
		public paRecordCollection this[eRecordSeverityLevel severityLevel]
		{
			get
			{
				paRecordCollection ret = null;

				if (!records.TryGetValue(severityLevel, out ret))
					return new paRecordCollection();

				return (ret);
			}
		}

		#endregion Properties

		#region Public methods

		/// <summary>
		/// Removes all the records from the collection
		/// </summary>
		public void Clear()
		{
			// Clear all the records from all severity types
			foreach (paRecordCollection rc in records.Values)
				rc.Clear();
		}

		/// <summary>
		/// Removes inqired record from all severity collections
		/// </summary>
		public void Remove(paRecord record)
		{
			// Every level is visited because the caller need not know which severity currently
			// holds the record.
			foreach (paRecordCollection rc in records.Values)
				rc.Remove(record);
		}


		#endregion Public methods
	}
}
