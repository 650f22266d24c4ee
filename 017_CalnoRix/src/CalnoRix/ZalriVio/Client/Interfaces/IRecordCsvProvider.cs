/*
 * Turns field headers, a record with field descriptors, or raw record data with field names into
 * CSV text strings.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IRecordCsvProvider
	{
		string GetCsvHeader(IEnumerable<string> fieldHeaders);
		string GetCsvEntryForRecord(IEnumerable<ZalriVioFieldDescriptor> fields, paRecord record);
	    string GetCsvEntryForRecordData(IEnumerable<string> fieldNames, ZalriVioRecordData recordData);
	}
}
