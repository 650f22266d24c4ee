/*
 * Script argument kinds as ushort: None 0, UserInput 1, RecordProperty 2.
 */
namespace CalnoRix.ZalriVio.Store.Domain
{
    public enum ScriptAgumentType : ushort
    {
        None,
        UserInput,
        RecordProperty
    }
}
