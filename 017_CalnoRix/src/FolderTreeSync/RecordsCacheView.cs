using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Management;
using log4net;

namespace FolderTreeSync
{
	/// <summary>
	/// Represents the entry point for the zalrivio service API
	/// </summary>
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	class RecordsCacheView : CalnoRix.ZalriVio.Communication.Services.ICacheView
	{
		/// <summary>
		/// The service is a single instance with multiple concurrency, so several GetRecords calls
		/// can use this recordsDB at the same time.
		/// </summary>
		IRecordsDB recordsDB;

		public RecordsCacheView(IRecordsDB recordsDB)
		{
			this.recordsDB = recordsDB;
		}

		#region ICacheView Members

		/// <summary>
		/// Gets all the records of a table
		/// </summary>
		/// <param name="tableName">The table that the records will be returned from</param>
		/// <returns>All the records of the inquired table</returns>
		public RecordDataCollection GetRecords(string tableName)
		{
			RecordDataCollection col = new RecordDataCollection();
			
			// Cast throws InvalidCastException during the loop if the query yields an item that is
			// not a paRecord.
			IEnumerable<paRecord> storedCol = this.recordsDB.Query(new ResourceDescriptor(tableName, RecordsDBQueryType.Records)).Cast<paRecord>();
			foreach (paRecord rec in storedCol)
			{
				ZalriVioRecordData recordData = rec.GetRecordData();
				// Set after GetRecordData so the id sent to clients is always the record's guid.
				recordData.RecordId = rec.recordGuid.ToString();
				col.Add(recordData);
			}

			return (col);
		}

		#endregion
	}
}
