namespace CalnoRix.DataBase
{
    /// <summary>
    /// Column types of stored-procedure parameters; each provider maps them to its own types.
    /// Names that mean the same type share its value.
    /// </summary>
    public enum eDBFieldType
    {
        Boolean,
        Bit = Boolean,
        Char,
        DateTime,
        Decimal,
        Int,
        Integer = Int,
        SmallInt,
        TinyInt,
        BigInt,
        VarChar,
        NVarChar,
        NText,
        Variant,
        UniqueIdentifier,
        GUID = UniqueIdentifier,
        Image,
        XML,
        Xml = XML,
        VarBinary,
        Table,
    }
}
