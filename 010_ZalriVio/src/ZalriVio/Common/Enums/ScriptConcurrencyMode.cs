/*
 * Script concurrency modes: None 0, Single 1, Multiple 2.
 */
namespace ZalriVio.Common.Enums
{
    public enum ScriptConcurrencyMode : int
    {
        None,
        Single,
        Multiple,
    }
}
