/*
 * Lists eight value extractor kinds and declares an extractor that turns a property value into an
 * object and reports its kind.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
	public enum ValueExtractorType
	{
		Primitive, 
		PerfData,
		ElapsedTimeStartTime,
		ElapsedTimeElapsed,
		Value2Float,
		PerfDataLastValue,
		RoundedFloat,
		Sequential
	}

	public interface IValueExtractor 
	{
		ValueExtractorType ExtractorType { get; }
		object ExtractValue(object propertyValue);

	}
}
