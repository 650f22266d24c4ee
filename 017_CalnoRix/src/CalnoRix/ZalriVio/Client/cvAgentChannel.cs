namespace CalnoRix.ZalriVio.Client
{
    using System;
    using System.Threading.Tasks;
    using Communication.DataContracts;

    using CalnoRix.ZalriVio.AgentsManagement;
    using CalnoRix.ZalriVio.Client.AgentsManagement;
    using CalnoRix.ZalriVio.ClientMetrics;
    using CalnoRix.ZalriVio.Common;
    using CalnoRix.ZalriVio.Communication.Data;
    using CalnoRix.ZalriVio.Instructions;
    using CalnoRix.ZalriVio.OperationBase;
    using CalnoRix.ZalriVio.WCF;

    /// <summary>
    /// Represents a connection channel to an agent
    /// </summary>
    public interface IAgentChannel : IDisposable
    {
        #region Properties

        /// <summary>
        /// When false, the channel is not open for calls.
        /// </summary>
        bool bIsOpened { get; }

        #endregion

        /// <summary>
        /// Raised when the channel becomes unavailable. Subscribers should expect later calls on
        /// this channel to fail.
        /// </summary>
        event EventHandler<paChannelAbortedEventArgs> evntChannelUnavialable;

        /// <summary>
        /// Shows whether traffic on this channel is encrypted. It relates to
        /// IAgentChannelFactory.EnforceEncryption.
        /// </summary>
        bool IsEncrypted { get; }

        /// <summary>
        /// Returns raw bytes built from the console user's identity, before RegisterAsync is
        /// called.
        /// </summary>
        byte[] PrepareConnection(paUserInfo userInfo);
        Task<RegisterResponse> RegisterAsync(RegisterRequest request);
        Task<AgentStatusResponse> GetAgentStatus();
        void UnRegister();
        /// <summary>
        ///  starts to consume all messegaes
        /// </summary>
        void StartRecieving();
        /// <summary>
        /// Async counterpart of StartRecieving.
        /// </summary>
        Task StartReceivingAsync();
        Task SetAgentConfig(AgentEventLogSettings oConfig);
        Task SetLoadTimeMonitoringConfig(AppLoadTimeMonitoringConfig config);

        /// <summary>
        ///  this method is used to test a valid channel
        /// </summary>
        Task<bool> IsAlive();

        cuAgentInfo GetAgentInfo();
        Task<cuAgentInfo> GetAgentInfoAsync();
        cuAgentInfoEx GetAgentInfoEx();
        /// <summary>
        /// Awaits processing of the action, unlike PostActionMessage.
        /// </summary>
        Task ProcessActionRequestAsync(paAction oRequest);

        /// <summary>
        /// The synchronous variant blocks the calling thread. Prefer the Async form on UI threads.
        /// </summary>
        AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest oRequest);
        Task<AgentConnectionOptionsResponse> ChangeAgentConnectionOptionsAsync(AgentConnectionOptionsRequest oRequest);
        /// <summary>
        /// Checking first lets the caller avoid adding the same custom instruction twice.
        /// </summary>
        Task<bool> HasCustomInstructionAsync(string sInstructionId);
        Task AddCustomInstructionAsync(InstructionInfo oInfo);

        /// <summary>
        /// Posts the action message. Compare ProcessActionRequestAsync, which takes the request
        /// form.
        /// </summary>
        Task PostActionMessage(paAction oActionMessage);
        
        /// <summary>
        /// the method performce a call to tthe agent , in case organization is the same
        /// the call will end up successfully , in case the call has been done , the agent
        /// will automatically invlaidate the conenction  
        /// </summary>
        /// <returns>true in case an agent should have been removed from agent , False in case organization does not match </returns>
        bool RemoveOrganizationFromAgent();

        /// <summary>
        /// this method is used in case of OrgFlow , the connection will be adopted if possible{agent is available and org id is
        /// local and empty}
        /// </summary>
        void EnsureSecureOrganization();
        /// <summary>
        /// Fetches events the agent buffered, for example while no channel was open.
        /// </summary>
        Task<GetBufferedEventsResponse> GetBufferedEvents(GetBufferedEventsRequest request);
        Task<string> GetServiceStatus(GetServiceStatusRequest request);
        Task<NotifyOnNewBranchNameVersionResponse> NotifyOnNewBranchNameVersion(
            NotifyOnNewBranchNameVersionRequest request);

        Task SendNewBranchNameVersion(SetNewBranchNameVersionRequest request);

        /// <summary>
        /// Called once by client when it is determined that current client can handle random keys.<br/>
        /// Should be called not by stablishAgentChannel because default INSTRUCTIONKEY must be used for
        /// calling StableAgentChannel instructions (not for regular instructions) <br/> until it is determined that
        /// current agent can handle random keys (that is, until response to ExchangeKey request will be accepted)
        /// </summary>
        Task<ExchangeKeyResponse> ExchangeKey(ExchangeKeyRequest request);

        /// <summary>
        /// Pushes client metrics settings to the agent.
        /// </summary>
        Task SetClientMetricsSettings(ClientMetricsSettings settings);
    }

    /// <summary>
    /// Represents a factory that opens channels to agents.
    /// </summary>
    public interface IAgentChannelFactory
    {
        #region Methods

        /// <summary>
        /// Tries to get an open agent channel on that name and port that the client already stablished.
        /// The endpoint creation fails unless the client alredy established such channel earlier for some reason.
        /// </summary>
        /// <param name="dnsName">the DNS name of the agent</param>
        /// <param name="port">the port of the agent</param>
        bool TryGetExistingConnectivity(string dnsName, int port, out cuAgentInfo agentInfo);
        /// <summary>
        /// Same lookup, but returns the extended agent info.
        /// </summary>
        bool TryGetExistingConnectivity(string dnsName, int port, out cuAgentInfoEx agentInfo);

        /// <summary>
        /// Opens an agent channel that can be used to talk to an agent.
        /// Throws excetion if unable to connect
        /// </summary>
        /// <param name="dnsName">the DNS name of the agent</param>
        /// <param name="port">the port of the agent</param>
        IAgentChannel OpenChannel(string dnsName, int port, IpaClientCallBack callback,
            OpenChannelOptions options = null);

        /// <summary>
        /// Provides the identity info of the user that is using the console when opening agent channels.
        /// </summary>
        IConnectionUserIdentityProvider UserIdentity { get; }

        /// <summary>
        /// Restriction checks applied to connections opened by this factory.
        /// </summary>
        IAgentConnectionRestrictionValidator RestrictionValidator { get; }

        /// <summary>
        /// Permission checks applied to connections opened by this factory.
        /// </summary>
        IConnectionPermissionEvaluator ConnectionPermissionsEvaluator { get; }

        /// <summary>
        /// When true, channels are expected to be encrypted. See IAgentChannel.IsEncrypted.
        /// </summary>
        bool EnforceEncryption { get; set; }

        #endregion
    }

    /// <summary>
    /// Collects per-agent connection statistics. CleanAgentsStats drops entries for the given DNS
    /// names.
    /// </summary>
    public interface IAgentChannelMetricsLogger
    {
        void CleanAgentsStats(System.Collections.Generic.IEnumerable<string> agentDNSNames);
        void UpdateAgentEncUsecase(string dnsName, AgentEncUsecase usecase);
        /// <summary>
        /// The connected flag says whether the agent with this framework code was connected.
        /// </summary>
        void UpdateNetFxDistribution(int netFxCode, bool connected);
        void UpdateNetCoreDistribution(int netCore, bool connected);
    }

    /// <summary>
    /// Explicit values are fixed, so they can be stored or compared numerically.
    /// </summary>
    public enum AgentEncUsecase
    {
        NoSupport = 0,
        EncDisabled = 1,
        EncSuccess = 2,
        EncError = 3
    }

    /// <summary>
    /// Negative values mean the agent cannot be used. Zero and positive values compare the agent
    /// version with the console version.
    /// </summary>
    public enum AgentVersionStatus
    {
        UnsupportedVersion = -2,
        VersionHigherIncompatible = -1,
        VersionEqual = 0,
        VersionLower = 1,
        VersionHigher = 2
    }
}
