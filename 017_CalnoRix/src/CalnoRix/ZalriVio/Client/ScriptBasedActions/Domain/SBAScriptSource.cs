/*
 * Version status and origin of a script-based action, declared as two enums.
 */
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain
{
    public enum SBAVersionStatus
    {
        NotDownloaded,
        Enabled,
        Revoked
    }
    public enum SBASource
    {
        Cloud,
        Organization,
        Personal
    }
}
