/*
 * Session host health-check names and results, host status and update state. Each enum starts at
 * Unknown, so zero and the default value both read as Unknown.
 */
namespace AzureCloud.API.Models.SessionHosts
{
    /// <summary>
    /// Member order fixes the integer values, so inserting a member shifts every later value.
    /// </summary>
    public enum SessionHostHealthCheckName
    {
        Unknown,
        AppAttachHealthCheck,
        DomainJoinedCheck,
        DomainReachable,
        DomainTrustCheck,
        FSLogixHealthCheck,
        MetaDataServiceCheck,
        MonitoringAgentCheck,
        SupportedEncryptionCheck,
        SxSStackListenerCheck,
        UrlsAccessibleCheck,
        WebRTCRedirectorCheck,
        TURNRelayAccessHealthCheck
    }

    public enum SessionHostHealthCheckResult
    {
        Unknown,
        HealthCheckFailed,
        HealthCheckSucceeded,
        SessionHostShutdown
    }

    public enum SessionHostStatus
    {
        Unknown,
        Available,
        Disconnected,
        DomainTrustRelationshipLost,
        FSLogixNotHealthy,
        NeedsAssistance,
        NoHeartbeat,
        NotJoinedToDomain,
        Shutdown,
        SxSStackListenerNotReady,
        Unavailable,
        UpgradeFailed,
        Upgrading
    }

    public enum SessionHostUpdateState
    {
        Unknown,
        Failed,
        Initial,
        Pending,
        Started,
        Succeeded
    }
}
