/*
 * Kinds of record value extractor; only Primitive is numbered, so reordering or inserting members
 * changes the number of every member after that point.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum RecordValueExtractorType
    {
        Primitive = 0,
        PerfData,
        MemorySize,
        ElapsedTimeStartTime,
        ElapsedTimeElapsed,
        DefaultValue,
        UpdateTime,
        EventType,
        FullString,
        UnsignedNumber,
        PerfDataUnsignedNumber,
        NotNull,
        Complex,
        EmptyIP,
        WeightedSummary
    }
}
