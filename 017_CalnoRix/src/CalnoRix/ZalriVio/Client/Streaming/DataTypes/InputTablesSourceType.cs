/*
 * Explicitly numbered uint codes, 0 to 3, for the source type of an input table.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum InputTablesSourceType : uint
    {
        RecordProperty = 0,
        Default = 1,
        LazyAggregate = 2,
        AfterAggregate = 3
    }
}
