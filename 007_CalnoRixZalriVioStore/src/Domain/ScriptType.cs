/*
 * Script kinds stored as int: None 0, BAT 1, VBS 2, PS 3.
 */
namespace CalnoRix.ZalriVio.Store.Domain
{
    public enum ScriptType : int
    {
        None,
        BAT,
        VBS,
        PS
    }
}
