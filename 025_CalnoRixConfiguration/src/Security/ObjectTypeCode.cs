/*
 * Numeric codes, stored as ushort, that TypeCodeHelper returns for a value's kind; the numbers are
 * set explicitly and leave gaps, with DateTime, TimeSpan, Char16 and Enum placed above 100.
 */
namespace CalnoRix.Configuration.Security
{
    internal enum ObjectTypeCode : ushort
    {
        None = 0,
        Int16 = 2,
        Int32 = 3,
        Single = 4,
        Double = 5,
        String = 8,
        Boolean = 11,
        Object = 13,
        SByte = 16,
        Byte = 17,
        UInt16 = 18,
        UInt32 = 19,
        Int64 = 20,
        UInt64 = 21,
        DateTime = 101,
        TimeSpan = 102,
        Char16 = 103,
        Enum = 104
    }
}
