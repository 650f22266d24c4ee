/*
 * Script timeout policies as ushort: None 0, Kill 1, LeaveRunning 2.
 */
namespace CalnoRix.ZalriVio.Store.Domain
{
    public enum ScriptTimeoutPolicy : ushort
    {
        None,
        Kill,
        LeaveRunning
    }
}
