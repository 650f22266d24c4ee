namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The kind of value an action parameter takes, as the actions API and the console show it.
    /// </summary>
    public enum ActionUIParameterType
    {
        String,
        Text,
        LITERAL,
        Password,
        Boolean,
        Bool,
        Check,
        Number,
        Numeric,
        Int,
        INT,
        Int32,
        Integer,
        DateTime,
        Calendar,
        List,
        Choice,
        Choose,
        Combo,
        Object,
        ODO,
        Image,
        File,
        RegBlob,
        AgentGuid
    }
}
