/*
 * Holds agent deployment and communication settings as an auditable configuration item.
 * ConfigAttribute and ConfigElement tags supply an audit caption for each property or switch
 * auditing off. Default builds a fresh instance on every read and fills it from the default model
 * through AgentSettingsMapping. The identity members return fixed values, and two flags read as
 * true until they are first assigned.
 */
using System;
using System.Runtime.Serialization;

using FolderTreeSync;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Lib.Icons;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.Core;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio
{
	public class cuAgentSettings : IDescriptionConfigurationItem, IConfigurationAuditElement
	{
		private int _defaultPort;
		private bool _checkPing;
		private bool _checkPreReqs;
		private bool _isTemporaryMode;
		private bool _isAutoDeploy;
		private bool _isAutoDeployFromMonitor;
		private bool _forceEncryption;
		private bool _notInstallRPMs;
		
		private ChatIconDescriptor _chatIcon;
		private bool _isUseChatIcon;

		private bool _isAllowUnsupportedLinux;

		private bool _extractLocal;

		public cuAgentSettings()
		{
		}

		/// <summary>
		/// Each read allocates a new object rather than returning a cached one, so a caller that
		/// edits the result does not change what other callers get.
		/// </summary>
		public static cuAgentSettings Default
		{
			get
			{
				cuAgentSettings agentSettings = new cuAgentSettings();

				AgentSettingsMapping.CopyFromModel(agentSettings, CalnoRix.ZalriVio.CoreComponents.AgentSettingsModelHelper.DefaultModel);

				return agentSettings;
			}
		}

		[ConfigAttribute(AuditName = "Agents will listen on this TCP port")]
		public int DefaultPort
		{
			get => _defaultPort;
			set => _defaultPort = value;
		}

		[ConfigAttribute(AuditName = "Check if machine answers a ping before deploying agent")]
		public bool CheckPing
		{
			get => _checkPing;
			set => _checkPing = value;
		}

		[ConfigAttribute(AuditName = "Check if machine has all necessary components installed before deploying agent")]
		public bool CheckPreRequisites
		{
			get => _checkPreReqs;
			set => _checkPreReqs = value;
		}

		[ConfigAttribute(AuditName = "Agents will be uninstalled automatically when not used")]
		public bool IsTemporaryMode
		{
			get => _isTemporaryMode;
			set => _isTemporaryMode = value;
		}

		[ConfigAttribute(AuditName = "Deploy agents automatically (from console only)")]
		public bool IsAutoDeploy
		{
			get { return _isAutoDeploy; }
			set { _isAutoDeploy = value; }
		}

		[ConfigAttribute(AuditName = "Deploy agents automatically (from monitor only)")]
		public bool IsAutoDeployFromMonitor
		{
			get { return _isAutoDeployFromMonitor; }
			set { _isAutoDeployFromMonitor = value; }
		}

		[ConfigAttribute(AuditName = "Use only encrypted communication")]
		public bool ForceEncryption
		{
			get => _forceEncryption;
			set => _forceEncryption = value;
		}
		/// <summary>
		/// InvertBoolTranslator shows this flag reversed in audits, because the caption speaks of
		/// installing packages. When the property is true, missing packages are not installed.
		/// </summary>
		[ConfigAttribute(AuditValTranslator = typeof(InvertBoolTranslator), AuditName = "Install missing packages on Linux machines for agentless data collection")]
		public bool NotInstallRPMs
		{
			get => _notInstallRPMs;
			set => _notInstallRPMs = value;
		}

		/// <summary>
		/// Marked as a DataMember for serialization but excluded from auditing.
		/// </summary>
		[DataMember]
		[ConfigElement(IsShouldAudit = false)]
		public ChatIconDescriptor ChatIcon
		{
			get { return _chatIcon; }
			set { _chatIcon = value; }
		}

		[ConfigAttribute(IsShouldAudit=false)]
		public bool IsUseChatIcon
		{
			get { return _isUseChatIcon; }
			set { _isUseChatIcon = value; }
		}

		[ConfigAttribute(AuditName = "Allow users to add machines that are running unsupported Linux flavors")]
		public bool IsAllowUnsupportedLinux
		{
			get { return _isAllowUnsupportedLinux; }
			set { _isAllowUnsupportedLinux = value; }
		}

		[ConfigAttribute]
		public bool ExtractLocal
		{
			get => _extractLocal;
			set => _extractLocal = value;
		}

		#region IConfigurationItem Implementation

		/// <summary>
		/// The fixed identifier is the same for every instance, so any two settings objects name
		/// the same configuration item.
		/// </summary>
		public string ObjectGuid
		{
			get { return "1C5E8A30-6443-474D-B7CA-5DEE23ED20DB"; }
		}

		public string ObjectType
		{
			get { return "Settings"; }
		}

		public string Type
		{
			get { return "Agent Settings"; }
		}

		/// <summary>
		/// Both path and name are empty strings for this item.
		/// </summary>
		public string ObjectPath
		{
			get { return string.Empty; }
		}

		public string sName
		{
			get { return string.Empty; }
		}

		#endregion

		/// <summary>
		/// Starts as null. It is excluded from auditing, as is RegistrationKey below.
		/// </summary>
		private AuthenticationKey _authenticationKey = null;
		[ConfigElement(IsShouldAudit=false)]
		public AuthenticationKey AuthenticationKey
		{
			get { return _authenticationKey; }
			set { _authenticationKey = value; }
		}

		private string _registrationKey = null;
		[ConfigAttribute(IsShouldAudit=false)]
		public string RegistrationKey
		{
			get { return _registrationKey; }
			set { _registrationKey = value; }
		}

		#region IDescriptionConfigurationItem Members

		/// <summary>
		/// Returns the class name as a fixed description, not a value built from the settings.
		/// </summary>
		public string GetDescriptionItem()
		{
			return "cuAgentSettings";
		}

		public ConfigurationItemIconType GetIconType()
		{
			return ConfigurationItemIconType.Server;
		}

		#endregion

		/// <summary>
		/// Nullable backing field: while it has never been assigned the property reads as true, and
		/// once assigned, including to false, the stored value is returned.
		/// </summary>
		private bool? _enableAgentManager;
		[ConfigAttribute]
		public bool EnableAgentManager
		{
			get { return _enableAgentManager ?? true; }
			set { _enableAgentManager = value; }
		}

		/// <summary>
		/// Same pattern as EnableAgentManager: unassigned means enabled.
		/// </summary>
		private bool? _enableOutboundCommunication;
		[ConfigAttribute(AuditName = "Enable agent outbound communication")]
		public bool EnableOutboundCommunication
		{
			get { return _enableOutboundCommunication ?? true; }
			set { _enableOutboundCommunication = value; }
		}

		/// <summary>
		/// A plain long with no fallback, so it reads as 0 until it is set.
		/// </summary>
		private long _enableOutboundLastChangeSqn;
		[ConfigAttribute(AuditName = "Enable outbound last change SQN")]
		public long EnableOutboundLastChangeSqn
		{
			get => _enableOutboundLastChangeSqn;
			set => _enableOutboundLastChangeSqn = value;
		}
	}
}
