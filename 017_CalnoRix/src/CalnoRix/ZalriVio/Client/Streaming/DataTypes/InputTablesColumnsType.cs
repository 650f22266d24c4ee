/*
 * Explicitly numbered uint codes, 0 to 9, that set how an input table column is treated.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum InputTablesColumnsType : uint
    {
        Simple = 0,
        DefaultValue = 1,
        DurationInSec = 2,
        AverageValue = 3,
        MaxValue = 4,
        MinValue = 5,
        Static = 6,
        Aggregated = 7,
        EventType = 8,
        WeightedSummary = 9
    }
}
