/*
 * String tags for the origin of a credentials remediation. Each value equals its constant name.
 */
namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public static class RemediateCredentialsOriginTypes
    {
        public const string AutoRemediate = "AutoRemediate";
        public const string HealthCheck = "HealthCheck";
        public const string NormalSync = "NormalSync";
    }
}
