/*
 * Holds the state kept alongside one agent channel as a plain bag of settable properties: the
 * channel itself, agent and user info, framework version, two encryption helpers, a local-admin
 * flag and a client certificate policy.
 */
using ZalriVio.Common;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public class AgentChannelInfo
    {
        #region fields
        /// <summary>
        /// No constructor sets anything, so every field starts at its default (null, or false for
        /// isLocalAdmin), and readers must allow for values that were never assigned.
        /// </summary>
        private IAgentChannel _channel;

        private cuAgentInfo _agentInfo;
        private paUserInfo _userInfo;
        private FrameworkVersion _frameworkVersion;
        private IEncryptInstructions encryptor;
        private bool isLocalAdmin;
        private string clientCertificatePolicy;
        private ISymmetricEncryption encryptorSym;
        #endregion
        #region c'tor

        #endregion        
        #region properties
        public IAgentChannel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }
        public cuAgentInfo AgentInfo
        {
            get { return _agentInfo; }
            set { _agentInfo = value; }
        }
        public paUserInfo UserInfo
        {
            get { return _userInfo; }
            set { _userInfo = value; }
        }

        public FrameworkVersion FrameworkVersion
        {
            get { return _frameworkVersion; }
            set { _frameworkVersion = value; }
        }

        /// <summary>
        /// Encryptor and SymmetricEnryptor are separate slots for different interfaces, and nothing
        /// here links them, so assigning one leaves the other unchanged.
        /// </summary>
        public IEncryptInstructions Encryptor { get => encryptor; set => encryptor = value; }
        public bool IsLocalAdmin { get => isLocalAdmin; set => isLocalAdmin = value; }
        public string ClientCertificatePolicy { get => clientCertificatePolicy; set => clientCertificatePolicy = value; }
        public ISymmetricEncryption SymmetricEnryptor { get => encryptorSym; set => encryptorSym = value; }
        #endregion
    }
}
