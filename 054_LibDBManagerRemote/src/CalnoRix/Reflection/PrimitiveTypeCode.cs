namespace CalnoRix.Reflection
{
    /// <summary>
    /// The kind of a value kept as text: the codes of System.TypeCode, plus TimeSpan, with DateTime
    /// (kept as ticks) under 101, the code a running action's start time is written with. Empty (0)
    /// stands for null; Object for any other type, kept as XML.
    /// </summary>
    public enum PrimitiveTypeCode : uint
    {
        Empty = 0,
        Object = 1,
        DBNull = 2,
        Boolean = 3,
        Char = 4,
        SByte = 5,
        Byte = 6,
        Int16 = 7,
        UInt16 = 8,
        Int32 = 9,
        UInt32 = 10,
        Int64 = 11,
        UInt64 = 12,
        Single = 13,
        Double = 14,
        Decimal = 15,
        DateTime = 101,
        String = 18,
        TimeSpan = 19
    }
}
