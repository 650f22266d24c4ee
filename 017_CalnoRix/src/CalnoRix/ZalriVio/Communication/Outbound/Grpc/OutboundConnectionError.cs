namespace CalnoRix.ZalriVio.Communication.Outbound.Grpc
{
    /// <summary>
    /// The reasons the outbound server gives an agent for a refused call. The name travels in the
    /// "error" trailer of the call, so an agent can act on the cause.
    /// </summary>
    public enum OutboundConnectionError
    {
        InvalidPat,
        InvalidActivationKey,
        CertificateUnreachable,
        ServiceUnreachable,
        AgentNotFound,
        AgentNotFoundInConfiguration,
        SubscriptionIdNotFound,
        ComputerNotDuringReconnection,
        NotMarkedAsOutboundReady,
        OutboundConnectionsDisabled,
        UpdateRequired,
        LicenseIsNotSet
    }
}
