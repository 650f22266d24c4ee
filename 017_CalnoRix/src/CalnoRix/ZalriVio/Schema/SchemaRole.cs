using System;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// The roles a field (or a schema factory) plays. A field may hold several roles at once;
    /// a factory's role filters which fields a consumer sees.
    /// </summary>
    [Flags]
    public enum SchemaRole
    {
        none = 0,
        None = 0,
        Key = 1,
        PrimaryKey = 2,
        Title = 4,
        Console = 8,
        Score = 16,
        Events = 32,
        Triggers = 64,
        GridView = 128,
        FieldAuxData = 256,
        customRule = 512,
    }
}
