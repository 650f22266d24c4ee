namespace CalnoRix.Configuration
{
    /// <summary>
    /// The kinds of value a configuration element can hold; Unknown for a type the configuration
    /// cannot convert.
    /// </summary>
    internal enum ConfigDataType
    {
        Unknown,
        Null,
        Boolean,
        Byte,
        Char,
        Int16,
        Int32,
        Int64,
        UInt32,
        UInt64,
        Single,
        Double,
        String,
        ByteArray,
        DateTime,
        TimeSpan,
        Guid,
        Enumeration
    }
}
