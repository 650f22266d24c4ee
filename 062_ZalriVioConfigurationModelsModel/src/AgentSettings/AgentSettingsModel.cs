using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Common.Enums;
using Newtonsoft.Json;
using System;

namespace ZalriVio.ConfigurationModels.Models.AgentSettings
{
    /// <summary>
    /// Agent configuration
    /// </summary>
    public class AgentSettingsModel : IEquatable<AgentSettingsModel>, ICoreKeyedModel
    {
        /// <summary>
        /// The last three parameters are optional. Note that isAutoDeployFromMonitor comes after
        /// chromiumDataCollectionAgentConfiguration, not next to isAutoDeploy. Clone passes
        /// arguments by position, so any change to this order must be mirrored there.
        /// </summary>
        public AgentSettingsModel(
            int defaultPort,
            bool checkPing,
            bool checkPreRequisites,
            bool isTemporaryMode,
            bool isAutoDeploy,
            bool forceEncryption,
            bool notInstallRPMs,
            ChatIconDescriptorModel chatIcon,
            bool isUseChatIcon,
            bool isAllowUnsupportedLinux,
            bool extractLocal,
            AuthenticationKeyModel authenticationKey,
            string registrationKey,
            ChromiumDataCollectionAgentConfigurationModel chromiumDataCollectionAgentConfiguration,
            bool isAutoDeployFromMonitor,
            bool? enableAgentManager = null,
            bool? enableOutboundCommunication = null,
            long enableOutboundLastChangeSqn = 0)
        {
            DefaultPort = defaultPort;
            CheckPing = checkPing;
            CheckPreRequisites = checkPreRequisites;
            IsTemporaryMode = isTemporaryMode;
            IsAutoDeploy = isAutoDeploy;
            IsAutoDeployFromMonitor = isAutoDeployFromMonitor;
            ForceEncryption = forceEncryption;
            NotInstallRPMs = notInstallRPMs;
            ChatIcon = chatIcon;
            IsUseChatIcon = isUseChatIcon;
            IsAllowUnsupportedLinux = isAllowUnsupportedLinux;
            ExtractLocal = extractLocal;
            AuthenticationKey = authenticationKey;
            // Omitting this or passing null enables it. It is false only when false is passed
            // explicitly.
            EnableAgentManager = enableAgentManager ?? true;
            // The same rule applies: a null or omitted value means true.
            EnableOutboundCommunication = enableOutboundCommunication ?? true;
            // This defaults to 0 when not supplied.
            EnableOutboundLastChangeSqn = enableOutboundLastChangeSqn;
            RegistrationKey = registrationKey;
            ChromiumDataCollectionAgentConfiguration = chromiumDataCollectionAgentConfiguration;
        }

        #region static model members

        /// <summary>
        /// This is static, so it is not compared in Equals.
        /// </summary>
        public static int ConfigurationVersion => 13;

        #endregion
        #region model properties

        /// <summary>
        /// Indicates which port the server should connect to (if not customized)
        /// </summary>
        public int DefaultPort { get; }
        /// <summary>
        /// Check that the server is alive before connecting
        /// </summary>
        public bool CheckPing { get;  }

        /// <summary>
        /// Should veryfy pre-requisites (.net, power shell, etc)
        /// </summary>
        public bool CheckPreRequisites { get; }
        /// <summary>
        /// Should the agent be run in a temporary mode
        /// </summary>
        public bool IsTemporaryMode { get; }
        /// <summary>
        /// Should the agent be automatically deployed if not present on server
        /// </summary>
        public bool IsAutoDeploy { get; }
        
        /// <summary>
        /// Should the agent be automatically deployed if not present on server when required from monitor
        /// </summary>
        public bool IsAutoDeployFromMonitor { get; }
        /// <summary>
        /// Should force encyption in each client-server communication from UI to agent
        /// </summary>
        public bool ForceEncryption { get; }
        /// <summary>
        /// Should not install RPMs
        /// </summary>
        public bool NotInstallRPMs { get; }


        /// <summary>
        /// Desktop chat icon 
        /// </summary>
        public ChatIconDescriptorModel ChatIcon{ get; }

        /// <summary>
        /// Should use ChatIcon or instead use CU Logo
        /// </summary>
        public bool IsUseChatIcon { get; }

        /// <summary>
        /// Should allow unsupported Agent Linux distro
        /// </summary>
        public bool IsAllowUnsupportedLinux { get; }

        #endregion
        #region properties

        /// <summary>
        /// Should extract CU Executables locally when auto deploying
        /// </summary>
        public bool ExtractLocal { get; private set; }

        /// <summary>
        /// Asymmetric authentication key
        /// </summary>
        public AuthenticationKeyModel AuthenticationKey { get; private set; }
        /// <summary>
        /// Should enable Agent Manager which is responsible to maintain agent
        /// </summary>
        public bool EnableAgentManager { get; }
        /// <summary>
        /// Should enable outbound communication
        /// </summary>
        public bool EnableOutboundCommunication { get; }
        /// <summary>
        /// SQN of last configuration change of outbound communication (0 if something went wrong)
        /// </summary>
        public long EnableOutboundLastChangeSqn { get; }
        /// <summary>
        /// A registration key used for ZalriVio Deployment Console/
        /// </summary>
        public string RegistrationKey { get; private set; }
        /// <summary>
        /// ZalriVio Chromium Data Collection Agent Configuration (if available)
        /// </summary>
        public ChromiumDataCollectionAgentConfigurationModel ChromiumDataCollectionAgentConfiguration { get; private set; }
        #endregion

        #region operations
        /// <summary>
        /// The With* methods return a changed copy and never alter this instance. They can only
        /// change properties that have a private setter.
        /// </summary>
        public AgentSettingsModel WithAuthenticationKey(AuthenticationKeyModel authenticationKey)
        {
            return With(x =>
            {
                x.AuthenticationKey = authenticationKey;
            });
        }
        public AgentSettingsModel WithExtractLocal(bool extractLocal)
        {
            return With(x =>
            {
                x.ExtractLocal = extractLocal;
            });
        }
        /// <summary>
        /// Null is accepted. Equals treats two null registration keys as equal.
        /// </summary>
        public AgentSettingsModel WithRegistrationKey(string registrationKey)
        {
            return With(x =>
            {
                x.RegistrationKey = registrationKey;
            });
        }

        public AgentSettingsModel WithChromiumDataCollectionAgentConfigurationModel(ChromiumDataCollectionAgentConfigurationModel chromiumDataCollectionAgentConfigurationModel)
        {
            return With(x =>
            {
                x.ChromiumDataCollectionAgentConfiguration = chromiumDataCollectionAgentConfigurationModel;
            });
        }


        #endregion

        #region private methods
        /// <summary>
        /// Creates a new instance of the model's object graph with requested mutations applied.
        /// </summary>
        private AgentSettingsModel With(Action<AgentSettingsModel> mutations)
        {
            // Clone runs before the mutation, so the caller's instance is never touched.
            var mutated = Clone();
            mutations(mutated);
            return mutated;
        }

        private AgentSettingsModel Clone()
        {
            // Arguments are passed by position in constructor order. EnableAgentManager and
            // EnableOutboundCommunication arrive non-null, so the constructor keeps their current
            // values instead of defaulting to true.
            return new AgentSettingsModel(
             DefaultPort,
             CheckPing,
             CheckPreRequisites,
             IsTemporaryMode,
             IsAutoDeploy,
             ForceEncryption,
             NotInstallRPMs,
             ChatIcon,
             IsUseChatIcon,
             IsAllowUnsupportedLinux,
             ExtractLocal,
             AuthenticationKey,
             RegistrationKey,
             ChromiumDataCollectionAgentConfiguration?.Clone(),
             IsAutoDeployFromMonitor,
             EnableAgentManager,
             EnableOutboundCommunication,
             EnableOutboundLastChangeSqn);
        }

        #endregion
        #region methods override
        
        /// <summary>
        /// The `as` cast makes null or another type return false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as AgentSettingsModel;
            if (other == null) { return false; }
            return Equals(other);
        }

        /// <summary>
        /// Reference-typed members use their own Equals, and two nulls count as equal.
        /// RegistrationKey is compared ordinally, so a difference in case makes the models unequal.
        /// A property added to the class must also be added here.
        /// </summary>
        public bool Equals(AgentSettingsModel other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return
                DefaultPort == other.DefaultPort &&
                CheckPing == other.CheckPing &&
                CheckPreRequisites == other.CheckPreRequisites &&
                IsTemporaryMode == other.IsTemporaryMode &&
                IsAutoDeploy == other.IsAutoDeploy &&
                ForceEncryption == other.ForceEncryption &&
                NotInstallRPMs == other.NotInstallRPMs &&
                IsUseChatIcon == other.IsUseChatIcon &&
                IsAllowUnsupportedLinux == other.IsAllowUnsupportedLinux &&
                ExtractLocal == other.ExtractLocal &&
                (ChatIcon?.Equals(other.ChatIcon) ?? other.ChatIcon == null) &&
                (AuthenticationKey?.Equals(other.AuthenticationKey) ?? other.AuthenticationKey == null) &&
                (ChromiumDataCollectionAgentConfiguration?.Equals(other.ChromiumDataCollectionAgentConfiguration)
                 ?? other.ChromiumDataCollectionAgentConfiguration == null) &&
                EnableAgentManager == other.EnableAgentManager &&
                IsAutoDeployFromMonitor == other.IsAutoDeployFromMonitor &&
                EnableOutboundCommunication == other.EnableOutboundCommunication &&
                EnableOutboundLastChangeSqn == other.EnableOutboundLastChangeSqn &&
                string.Equals(RegistrationKey, other.RegistrationKey, StringComparison.Ordinal);
        }

        /// <summary>
        /// Every instance returns the same key, so the key does not distinguish one agent settings
        /// object from another.
        /// </summary>
        public string GetKey() => string.Empty;

        #endregion
    }
}
