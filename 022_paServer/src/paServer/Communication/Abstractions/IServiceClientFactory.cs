namespace paServer.Communication.Abstractions
{
    /// <summary>
    /// Hands out the agent's clients of the monitor's gRPC services.
    /// </summary>
    public interface IServiceClientFactory
    {
        IServerVersionsClient CreateServerVersionsClient();

        void SetServerVersions(ServerVersionsData serverVersions);

        IBrokerProviderClient CreateBrokerProviderClient();

        IConnectionBrokerClient CreateConnectionBrokerClient();

        IAgentConnectionServiceClient CreateAgentConnectionServiceClient();

        ISecurityServiceClient CreateSecurityServiceClient();
    }
}
