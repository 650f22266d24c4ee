/*
 * Reads every record of one table from the records database given to the constructor. It returns
 * their data, each tagged with the record's GUID as its RecordId, and queries the database anew on
 * every call.
 */
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;

namespace paClient.Core
{
	internal class RecordsReader
	{
		public RecordDataCollection GetRecords(string tableName)
		{
			RecordDataCollection recordDataCollection = new RecordDataCollection();
			// Cast<paRecord> throws InvalidCastException if the query yields anything that is not
			// a paRecord.
			foreach (paRecord paRecord in this.recordsDB.Query(new ResourceDescriptor(tableName, RecordsDBQueryType.Records)).Cast<paRecord>())
			{
				ZalriVioRecordData recordData = paRecord.GetRecordData();
				recordData.RecordId = paRecord.recordGuid.ToString();
				recordDataCollection.Add(recordData);
			}
			return recordDataCollection;
		}

		public RecordsReader(IRecordsDB recordsDB)
		{
			this.recordsDB = recordsDB;
		}

		private IRecordsDB recordsDB;
	}
}
