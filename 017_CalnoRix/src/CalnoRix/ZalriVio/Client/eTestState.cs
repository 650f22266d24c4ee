/*
 * Outcome of a setup test, starting at Waiting (0), with failure split into general, version
 * mismatch and credentials.
 */
namespace CalnoRix.ZalriVio.Client
{
    public enum eTestState
    {
        Waiting = 0,
        Skip = 1,
        Success = 2,
        Failed = 3,
        VersionMisMatch = 4,
        CredentialsFailure = 5
    }
}
