namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// Why a connection to a hypervisor, cloud or EUC extension failed, as the agent reports it
    /// and the console shows it.
    /// </summary>
    public enum ExtensionErrorReason
    {
        Unknown = 0,
        Undefined = 1,
        ConnectionError = 2,
        ExtensionNotInstalled = 3,
        Url,
        ServiceProtocolType,
        InvalidIPAddress,
        InvalidPortNumber,
        InvalidServerGuid,
        InvalidServerPortString,
        InvalidServiceUUID,
        NoServerErrorId,
        SiteUnconfigured,
        UnknownController,
        Crendentials,
        InvalidCredentials,
        InvalidUagCredentials,
        HorizonUagCredentials,
        CredentialsChanged,
        AccessDenied,
        UnknownAccount,
        UnknownAdministrator,
        UserAccountRequired,
        NoSnapIn,
        InvalidCustomerIDOrSecret,
        ProxyAddress,
        ProxyAuth,
        OutdatedAgents,
        AgentVersionNotSupported,
        AgentVersionSupportedPartialData,
        AgentNotFound,
        AgentStateOffline,
        AgentIsNotRunning,
        RemoteAgentIsNotRunning,
        AgentUnavailableError,
        CONNECTION_NOT_ALLOWED
    }
}
