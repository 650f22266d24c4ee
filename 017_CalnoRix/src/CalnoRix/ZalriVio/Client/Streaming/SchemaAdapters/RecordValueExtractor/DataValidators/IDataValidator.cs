/*
 * Declares a bool check on an object value, tagged with a RecordValueExtractorType.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators
{
	public interface IDataValidator 
	{
		RecordValueExtractorType ExtractorType { get; }
		bool IsValid(object value);
	}
}
