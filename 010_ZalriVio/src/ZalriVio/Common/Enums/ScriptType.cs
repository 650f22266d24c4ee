namespace ZalriVio.Common.Enums
{
    // **Note**: Update CU_ScriptType type if enum is changed
    public enum ScriptType : int
    {
        None = 0,
        BAT = 1,
        VBS = 2,
        PS = 3
    }
}
