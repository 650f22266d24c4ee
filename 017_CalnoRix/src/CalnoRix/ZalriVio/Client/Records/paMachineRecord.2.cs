/*
 * Holds the client-side state of one managed machine and keeps its record properties and its
 * computer tree item in step. The constructor takes a DNS domain from the FQDN when none is set,
 * creates the distributions and the data object, and then pushes a first property snapshot through
 * UpdateProperties, which builds it with CreateTreeItemUpdate. Later property changes come back
 * through OnAfterPropertiesChanged. That method copies changed hardware values into the computer
 * attributes, widens the session counter scales, clears the cached hypervisor flag, and recomputes
 * ExcludeFromView and OAN. The eState setter is where a state change stamps a time, may set the
 * last error and raises StateChanded. Permission lookups walk the parent chain and end at a
 * default entry.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AuditPolicy;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.PowerShell.Common;
using ZalriVio.UserManagement.Contracts.Models;
using log4net;
using CalnoRix;
using CalnoRix.Communication;
using CalnoRix.Communication.Protocol.Cordio.Instructions;
using CalnoRix.ZalriVio.Azure;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Attributes;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.Records
{
	/// <summary>
	/// Represents a client entity.
	/// </summary>
	[MeasureClass(IncludeProperty = "oData")]
	public partial class paMachineRecord : paRepositoryRecord, ISecurableRecord, IRDPConnection, IHoldAssociationRecord
	{
		#region Fields
		/// <summary>
		/// Shared holder of state, error message and load progress. eState, sLastError and
		/// SetLoadProgress all write into it, so the constructor creates it before anything reads
		/// eState.
		/// </summary>
		private ClientStateEx m_StateEx;
		/// <summary>
		/// Created in the constructor with this record. It is returned by GetData and read for
		/// TotalSessions and ServerPurpose.
		/// </summary>
		private paMachineRecordData m_data;
		private AssociationRecord m_associationRecord;
		private bool m_bIsReconnectEstablished;
		private bool m_bIsConnectionBroken;
		private DateTime m_lastTimeStateChanged;
		private DateTime m_lastUpdateTimestamp;
		private Version m_version;
		private string m_sLastError;
		private bool dotnetDeployRequired;
		private string m_sFQDN;
		private string m_sDomainDnsName;
		/// <summary>
		/// These three distributions are exposed through the read-only properties near the end of
		/// the class. ResetConnectivity clears their contents but keeps the objects.
		/// </summary>
		private ResourceSeverityDistribution A_AggregatedSeverityDistribution;
		private ResourceSeverityDistribution A_ProcessesSeverityDistribution;
		private ResourceSeverityDistribution E_LogicalDisksSeverityDistribution;
		private ResourceScoringDistribution m_SessionsClientMetricsSeverityDistribution;
		#endregion Fields

		/// <summary>
		/// True only for None, Error, UpgradeNeeded and Unavailable. Every other state, including
		/// Ready and Disconnected, counts as not idle.
		/// </summary>
		public bool bIdle { get { return ((eState == eClientState.None) || (eState == eClientState.Error) || (eState == eClientState.UpgradeNeeded) || (eState == eClientState.Unavailable)); } }

		public AssociationRecord AssociationRecord { get => m_associationRecord; set => m_associationRecord = value; }

		/// <summary>
		/// The process records of this machine, looked up by process id.
		/// </summary>
		public paProcessRecordSet Processes { get; } = new paProcessRecordSet();

		/// <summary>
		/// The session records of this machine, looked up by session id.
		/// </summary>
		public paSessionRecordSet Sessions { get; } = new paSessionRecordSet();

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="paMachineRecord"/> class.
		/// </summary>
		public paMachineRecord(MachineRecordCreationParams param) : base(param)
		{								
			// Created first because UpdateProperties, at the end of the constructor, reads eState
			// through it.
			m_StateEx			= new ClientStateEx();			
			var node			= param.TreeItem;
			m_sDomainDnsName = node.DomainDnsName;
			FQDN = node.sFQDN;
			// When the tree item has no DNS domain, everything after the first dot of the FQDN is
			// used and also written back to the tree item. For example, "pc1.corp.local" gives
			// "corp.local". A name with no dot leaves the domain as it was.
			if (string.IsNullOrEmpty(DomainDnsName))
			{
				var i = node.sFQDN.IndexOf(".");
				if (i >= 0)
				{
					var dnsDomain = node.sFQDN.Substring(i + 1);
					m_sDomainDnsName = dnsDomain;
					node.DomainDnsName = dnsDomain;
				}
			}
			A_AggregatedSeverityDistribution	= new ResourceSeverityDistribution();
			A_ProcessesSeverityDistribution		= new ResourceSeverityDistribution();
			SessionsClientMetricsSeverityDistribution = new ResourceScoringDistribution();
			E_LogicalDisksSeverityDistribution	= new ResourceSeverityDistribution();
			m_data				= new paMachineRecordData(this);
			// Ownership is keyed by this record's oGuid, the same id that GetDataCollectorId and
			// GetInformationSourceId return.
			oOwnerMachine		= new paOwnerMachineID(oGuid);

			// Runs last because CreateTreeItemUpdate reads the state, the computer item and the
			// counters, so every field above must already be set.
			UpdateProperties();
		}
		#endregion Constructor

		#region Event

		/// <summary>
		/// The only place CommunicationBroken is raised. Nothing happens when no handler is
		/// attached.
		/// </summary>
		internal void FireCommBroken()
		{
			CommunicationBroken?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raised only from the eState setter, and only when the new state differs from the old
		/// one.
		/// </summary>
		public event EventHandler StateChanded;
        /// <summary>
        /// Raised whenever the last error is set.
        /// </summary>
        public event EventHandler ErrorChanged;
        public event EventHandler CommunicationBroken;
		#endregion Event

		#region Public Properties
		/// <summary>
		/// For a Linux machine, when the instruction runs in neither the Agent nor the Monitor
		/// context, the target agent is cleared and the auditing agent id becomes this record's
		/// ObjectGuid. In all other cases the values written by the base method stand.
		/// </summary>
		public override void WriteActionParameters(paAction action, Instruction oInstruction)
		{
			// The base writes first so that the overrides below replace its values.
			base.WriteActionParameters(action, oInstruction);
			if (oInstruction.ExecutionContext != eActionExecutionContext.Agent && oInstruction.ExecutionContext != eActionExecutionContext.Monitor && 
				IsLinuxMachine)
			{
				action.sTargetAgent = string.Empty;
				action.AuditingInfo.SAgentId = this.ObjectGuid;
			}
		}

		private paMachineRecordData oData
		{
			get
			{
				return m_data;
			}
		}

		/// <summary>
		/// A direct cast, so a tree item of another type throws here. CreateTreeItemUpdate uses
		/// "as" instead and gets null.
		/// </summary>
		public cuComputerTreeItem oComputerItem
		{
			get
			{
				return (cuComputerTreeItem)this.treeItem;
			}
		}

		/// <summary>
		/// No local copy is kept; reads and writes go straight to the computer item.
		/// </summary>
		public cuComputerAttributes ComputerAttributes
		{
			get
			{
				return this.oComputerItem.ComputerAttributes;
			}
			set
			{
				this.oComputerItem.ComputerAttributes = value;
			}
		}

        /// <summary>
        /// Machine's description has permission entry
        /// </summary>
        protected override string GetDescriptionPermissionId()
        {
            // A fixed id; changing it points the description permission at a different entry.
            return "017911AC-BA80-410F-B9AE-1ED372218870";
        }

        public ClientStateEx StateEx
		{
			get
			{
				return m_StateEx;
			}
		}

		public eClientState eState
		{
			get
			{
				return StateEx.State;
			}
			set
			{
				// The comparison is taken before the assignment so that it reflects the old state.
				// Setting the same state again stores it but stamps no time, changes no error and
				// raises no event.
				var bStateChanged = m_StateEx.State != value;
				m_StateEx.State = value;
				if (bStateChanged)
				{
					// On Ready the last error is set to the machine name, and on
					// Different_Agent_Console_Version to a fixed message. Other states keep the
					// previous error. The sLastError setter raises ErrorChanged before
					// StateChanded fires.
					if (value == eClientState.Ready)
						sLastError = sName;
					else if (value == eClientState.Different_Agent_Console_Version)
						sLastError = Different_Agent_Console_Version_Messge;

					// Local time, not UTC.
					LastTimeStateChnged = DateTime.Now;
					StateChanded?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public bool IsReconnectEstablished
		{
			get { return m_bIsReconnectEstablished; }
			set
			{
				m_bIsReconnectEstablished = value;
			}
		}

		public bool IsConnectionBroken
		{
			get { return m_bIsConnectionBroken; }
			set
			{
				m_bIsConnectionBroken = value;
			}
		}

		public string StatusString()
		{

			// Uses the same mapping as the Status property, so UpgradeNeeded reads "Upgrade
			// Needed".
			return getStatusString(eState);

		}

		public ConnectionType ConnectionType { get; set; }

		public string ConnectionTypeString()
		{
			// While the state is None, None is reported whatever ConnectionType holds.
			return eState == eClientState.None ? ConnectionType.None.ToRecordsDBValue() : ConnectionType.ToRecordsDBValue();
		}

		public DateTime LastTimeStateChnged
		{
			get
			{
				return m_lastTimeStateChanged;
			}
			set
			{
				m_lastTimeStateChanged = value;
			}
		}
		public DateTime LastUpdateTimestamp
		{
			get
			{
				return m_lastUpdateTimestamp;
			}
			set
			{
				m_lastUpdateTimestamp = value;
			}
		}
		#endregion Public Properties

		#region Public Methods

		public paMachineRecordData GetData()
		{
			return this.oData;
		}

		public Version Version {
			get
			{
				return m_version;
			}
			set
			{
				m_version = value;
			}
		}

		public override ISecurableRecord SecurableRecord => this;

		public PermissionEntryModel GetPermissionEntry(string entryId, ISecurityPoliciesComponent securityPoliciesComponent)
		{
			// The lookup starts at the parent, not at this machine's own ObjectGuid.
			return GetMachinePermissionEntry(Parent, entryId, securityPoliciesComponent);
		}

		/// <summary>
		/// Get specific sePolicyPermission for all parents recursively.
		/// </summary>
		private static PermissionEntryModel GetMachinePermissionEntry(paRepositoryRecord record, string permissionId, ISecurityPoliciesComponent securityPoliciesComponent)
		{
			// The recursion ends when it runs past the top parent. Then the default entry is used,
			// and the result is null if TryGetDefaultPermissionEntry finds none.
			if (record == null)
			{
				securityPoliciesComponent.TryGetDefaultPermissionEntry(permissionId, out PermissionEntryModel cuPermissionEntry);

				return cuPermissionEntry;
			}

			// Each level asks for an entry set on that record's ObjectGuid and falls through to
			// its parent on null. For a machine in folder F under root R, F is checked, then R,
			// then the default.
			return securityPoliciesComponent.GetItemPermissionEntry(record.ObjectGuid, permissionId) ??
				   GetMachinePermissionEntry(record.Parent, permissionId, securityPoliciesComponent);
		}
		#endregion Public Methods

		#region Internal Properties
		public string sLastError {
			get
			{
				return m_sLastError;
			}
			// Every set writes both the field and StateEx.ErrorMessage and raises ErrorChanged,
			// even when the value is unchanged.
			set
			{
				m_sLastError = value;
                m_StateEx.ErrorMessage = value;
                if (ErrorChanged != null)
					ErrorChanged(this, EventArgs.Empty);
			}
		}

		public bool IsDotNetDeployRequired {
			get
			{
				return dotnetDeployRequired;
			}
			set
			{
				dotnetDeployRequired = value;
			}
		}

		public override string NameColumn
		{
			get
			{
				// Throws if the sName property is missing or null. ObjectName below returns an
				// empty string in that case.
				return this.Properties["sName"].Value.ToString();
			}
		}

        public override string ObjectName
        {
            get
            {
                // Any failure while reading sName is swallowed and yields an empty string.
                try
                {
                    return this.Properties["sName"].Value.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

		public string FQDN {
			get
			{
				return m_sFQDN;
			}
			set
			{
				m_sFQDN = value;
			}
		}

		public string NetBios {
			get
			{
				return this.oComputerItem.NetBios;
			}
		}
		public int iPort {
			get
			{
				return this.oComputerItem.iPort;
			}
		}
		/// <summary>
		/// Read-only. It is set only in the constructor, directly or from the FQDN.
		/// </summary>
		public string DomainDnsName
		{
			get
			{
                return m_sDomainDnsName;
			}
		}

		public string MACAddresses {
			get
			{	
				// Returns the semicolon-joined form stored by UpdateMachineComputerAttributes, or
				// null when there are no attributes.
				return this.oComputerItem.ComputerAttributes?.PhysicalAddresses;
			}
		}


		public int HighestSessionCount
		{
			get
			{
                // Zero when the computer has no attributes, which makes both session scales and
                // ProcessesMaxScale zero.
                return ComputerAttributes?.HighestSessionCount ?? 0;
			}
		}

		/// <summary>
		/// Cached on first read. Later changes to the IsLinux property are not seen by this record.
		/// </summary>
		bool? isLinux;
		public bool IsLinuxMachine
		{
			get
			{
				if (!isLinux.HasValue)
				{
					if (this.Properties.TryGetValue("IsLinux", out var prop))
					{
						// A null value or a value that is not a bool gives false.
						isLinux = prop.Value != null && (prop.Value as bool?).GetValueOrDefault();
					}
					else
					{
						isLinux = false;
					}

				}
				return isLinux.Value;
			}
		}

		public int ProcessesMaxScale
		{
			get
			{
				// Allows 30 processes per session. For example, a highest count of 10 gives a
				// scale of 300; UpdateMachineComputerAttributes uses the same factor.
				return HighestSessionCount * 30;
			}
		}

		public bool IsReady {
			get
			{
				// Different_Agent_Console_Version counts as ready, which matches getStatusString
				// showing it as "Ready".
				return eState == eClientState.Ready || eState == eClientState.Different_Agent_Console_Version;
			}
		}

		public override bool IsConnected
		{
			get { return IsReady; }
		}

		/// <summary>
		/// Called only when the session scales are widened, so the stored highest count only grows.
		/// </summary>
		private void UpdateComputerAttributesHighestSessionCount(int value, cuComputerAttributes attr)
		{
			attr.HighestSessionCount = value;
		}

	

		#endregion Internal Properties

		#region Internal Methods

		/// <summary>
		/// Reads the hasCitirxLicensing property as a bool and is false when Properties is null.
		/// </summary>
		public bool HasCitirxLicensing => Properties != null && Properties["hasCitirxLicensing"].GetProeprtyData<bool>();

		/// <summary>
		/// Cache marker for IsVsphareHypervisor. Null or empty means not yet computed; otherwise it
		/// holds the extension type name or "NONE". ResetHypervisorTypeUpdate clears it when
		/// ExtensionType changes.
		/// </summary>
		string isVsphareHypervisor;
		bool isVsphare;
		/// <summary>
		/// Determines whether this instance is vSphare hypervisor.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is vSphare hypervisor; otherwise, <c>false</c>.
		/// </returns>
		public bool IsVsphareHypervisor
		{
			get
			{
				if (!string.IsNullOrEmpty(isVsphareHypervisor))
				{
					return isVsphare;
				}
				else
				{
					// With no Properties nothing is cached, and the current isVsphare value, false
					// at first, is returned.
					if (this.Properties != null)
					{
						var extType = this.GetPropertyValue("ExtensionType");
						if (extType != null)
						{
							var eExtType = (ExtensionTypes)extType;
							isVsphareHypervisor = Convert.ToString(eExtType);
							isVsphare = (eExtType == ExtensionTypes.vSphere);
						}
						else
						{
							isVsphareHypervisor = "NONE";
							isVsphare = false;
						}
					}
				}
				return isVsphare;
			}
		}

		/// <summary>
		/// Not cached: it reads ExtensionType on every call and is true for five extension types.
		/// </summary>
		public bool IsHypervisor 
		{
			get
			{
				if (this.Properties != null)
				{
					var extType = this.GetPropertyValue("ExtensionType");					
					if (extType != null)
					{
						var eExtType = (ExtensionTypes)extType;
						if (eExtType == ExtensionTypes.vSphere || eExtType == ExtensionTypes.HyperV
							|| eExtType == ExtensionTypes.VMwareVCloudDirector || eExtType == ExtensionTypes.VMwareNSXManager
							|| eExtType == ExtensionTypes.TimeScale)
							return true;
					}
					
				}
				return false;
			}
		}
		/// <summary>
		/// Gets the role of the computer based on its data.
		/// </summary>
		/// <returns>The e server purpose enumeration value that represents the role of the computer, or null if the data cannot be retrieved.</returns>
		public e_ServerPurpose? GetComputerRole()
		{
			// Read from the data object, whereas ServerPurpose below reads the record's property
			// bag.
			return this.GetData()?.ServerPurpose;
		}

		/// <summary>
		/// Gets the role of the computer.
		/// </summary>
		/// <returns>The value of the server purpose property of the computer.</returns>
		public e_ServerPurpose ServerPurpose
		{
			get
			{
				return this.Properties["ServerPurpose"].GetProeprtyData<e_ServerPurpose>();
			}
		}
		#endregion Internal Methods

		#region Protected Methods

		/// <summary>
		/// Sets the counter scales before pushing values. Every property from CreateTreeItemUpdate
		/// then goes through UpdateProperty within one update context, which is disposed at the end
		/// of the using block.
		/// </summary>
		RecordUpdateResult UpdateProperties()
		{
			RecordUpdateResult result = this.CreateUpdateResult();
			using (RecordPropertyUpdateContext updateContext = this.CreateUpdateContext())
			{
				// A chained assignment: both TotalSessions and oUserSessions get
				// HighestSessionCount as their scale.
				this.GetCounter("TotalSessions").MaxScale = this.GetCounter("oUserSessions").MaxScale = this.HighestSessionCount;
				this.GetCounter("TotalProcesses").MaxScale = this.ProcessesMaxScale;

				ZalriVioRecordData treeItemChanges = this.CreateTreeItemUpdate();
				foreach (PropertyUpdate update in treeItemChanges.Properties)
				{
					this.UpdateProperty(update.PropertyName, update.Value, updateContext, result);
				}

			}
			return result;
		}

        /// <summary>
        /// Determines whether the machine should be hidden from view.
        /// </summary>
        public bool ExcludeFromView()
        {
			// Only Disconnected hides the machine. OnAfterPropertiesChanged later recomputes this
			// value together with the association mask.
			return eState == eClientState.Disconnected;
        }

		public ZalriVioRecordData CreateTreeItemUpdate()
		{
			ZalriVioRecordData recordData = new ZalriVioRecordData(base.EntityName, ID);
			var comp = this.treeItem as cuComputerTreeItem;

            recordData.AddOrUpdateProperty("ExcludeFromView", ExcludeFromView());
            // NetBios is preferred, and the tree item's name is used when NetBios is null.
            recordData.AddOrUpdateProperty("sName", (comp?.NetBios) ?? comp?.sName);
			recordData.AddOrUpdateProperty("sPrimaryDnsDomain", comp.DomainDnsName);
			recordData.AddOrUpdateProperty("Status", getStatusString(this.eState));
			recordData.AddOrUpdateProperty("ConnectionType", this.ConnectionTypeString());
            recordData.AddOrUpdateProperty("Description", this.Description);
            recordData.AddOrUpdateProperty("ParentFolderPath", this.sFolderPath);
			recordData.AddOrUpdateProperty("NetBios", this.NetBios);
			var compAttr = this.ComputerAttributes;
			// Without attributes only eDomainRole is written, as Unknown, and no hardware keys are
			// added.
			if (compAttr == null)
			{
				recordData.AddOrUpdateProperty("eDomainRole", DomainRole.Unknown);
			}
			else
			{
				recordData.AddOrUpdateProperty("eDomainRole", compAttr.DomainRole);
				recordData.AddOrUpdateProperty("sOSCaption", compAttr.OSCaption);
				recordData.AddOrUpdateProperty("sSystemType", compAttr.SystemType);				
				recordData.AddOrUpdateProperty("iCPUCount", compAttr.CPUCount);
				recordData.AddOrUpdateProperty("sManufacturer", compAttr.Manufacturer);
				recordData.AddOrUpdateProperty("sOSServicePack", compAttr.OSServicePack);
				recordData.AddOrUpdateProperty("sModel", compAttr.Model);
				// The record gets the upper-case dash format, while the attribute keeps the
				// semicolon-joined form.
				recordData.AddOrUpdateProperty("sPhysicalAddresses", MacAddress.ConvertToUpperDashFormat(compAttr.PhysicalAddresses));
				recordData.AddOrUpdateProperty("iTotalRAM", compAttr.TotalRAM);
				recordData.AddOrUpdateProperty("IsHyperVHost", compAttr.IsHyperVHost);
				recordData.AddOrUpdateProperty("HyperVClusterName", compAttr.HyperVClusterName);
				recordData.AddOrUpdateProperty("HyperVConnectionID", compAttr.HyperVConnectionID);
				//cpu information
				recordData.AddOrUpdateProperty("CPUModel", compAttr.CPUModel);
				recordData.AddOrUpdateProperty("CPUSpeed", compAttr.CPUSpeed);
				recordData.AddOrUpdateProperty("CPUCores", compAttr.CPUCores);
				recordData.AddOrUpdateProperty("CPUSockets", compAttr.CPUSockets);
			}


			//dummy counter properties
			recordData.AddOrUpdateProperty("HypervisorType", "N/A");
			recordData.AddOrUpdateProperty("UptimeInDays", PerfData.NA);
			recordData.AddOrUpdateProperty("AvgUserInputDelay", PerfData.NA);
			recordData.AddOrUpdateProperty("MaxUserInputDelay", PerfData.NA);
			return recordData;
		}

		/// <summary>
		/// Gets a <see cref="System.Guid"/> which uniquely identifies the companion object of the record that resides on the data collector. 
		/// </summary>
		public override Guid GetDataCollectorId()
		{
			// The same oGuid serves as both the data collector id and the information source id.
			return this.oGuid;
		}

		/// <summary>
		/// Gets a <see cref="System.Guid"/> which uniquely identifies the object that is the original data source or was modified last.
		/// </summary>
		/// <returns>A <see cref="System.Guid"/> that identifies the object that was last changed or is the data source.</returns>
		public override Guid GetInformationSourceId()
		{
			return this.oGuid;
		}
		#endregion Protected Methods

		#region Private Methods

        /// <summary>
        /// Runs in this order: base handling, then attributes, then the hypervisor cache reset,
        /// then the hide flag, then OAN. The hide and OAN steps run only when their source
        /// properties changed in this context.
        /// </summary>
        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);
			UpdateMachineComputerAttributes(context);
			ResetHypervisorTypeUpdate(context);
            if (context.HasUpdateOn("Status") || context.HasUpdateOn("AssociationMask"))
            {
                var status = Convert.ToString(this.GetPropertyValue("Status"));
                var hide = Convert.ToBoolean(GetPropertyValue("ExcludeFromView"));
                // Convert.ToString turns a missing status into an empty string, so a machine with
                // no status counts as disconnected.
                var hideValue = string.IsNullOrEmpty(status) || status == eClientState.Disconnected.ToString();
                //hide if the machine is disconnected and have no associations
                if (Convert.ToInt32(GetPropertyValue("AssociationMask")) != (int)eAssociationMask.ShowAlways)
                {
                    hideValue = false;
                }
                // The update is skipped when the value already matches, so no redundant property
                // change is raised.
                if (hideValue != hide)
                {
                    UpdateProperty("ExcludeFromView", hideValue, context, result);
                }
            }

            if (context.HasUpdateOn("ConnectionType"))
            {
                var connectionType = Convert.ToString(this.GetPropertyValue("ConnectionType"));
                string extAddress = null;
                // The match ignores case. For an outbound connection OAN gets the FQDN; any other
                // type writes null to OAN.
                if (string.Compare(connectionType, ConnectionType.Outbound.ToRecordsDBValue(), true) == 0)
                {
                    extAddress = this.FQDN;
                }

                this.UpdateProperty("OAN", extAddress, context, result);
            }
        }

		/// <summary>
		/// Resets the cached hypervisor type so that it is recalculated.
		/// </summary>
		private void ResetHypervisorTypeUpdate(RecordPropertyUpdateContext context)
		{
			 // Clearing the marker makes the next IsVsphareHypervisor read recompute from
			 // ExtensionType.
			 if (context.HasUpdateOn("ExtensionType"))
				isVsphareHypervisor = null;
		}
		/// <summary>
		/// Updates hyper-V computer attributes by checking the properties of the computer and updating the attributes accordingly.
		/// </summary>
		/// <param name="context">The record property update context.</param>
		private void UpdateMachineComputerAttributes(RecordPropertyUpdateContext context)
        {
            // Starts from the existing attributes, or new ones keyed by the machine name. Each
            // check applies a value only when the context carries an update that differs from the
            // current one.
            var attr = ComputerAttributes;
            if (attr == null)
            {
                attr = new cuComputerAttributes { CompuersFK = sName };
            }

            var attrChanged = false;
            if (getPropertyUpdate(context, "sOSCaption", attr.OSCaption, out var updatedCaption))
            {
                attr.OSCaption = updatedCaption;
                attrChanged = true;
            }
            if (getPropertyUpdate(context, "sSystemType", attr.SystemType, out var updatedSysType))
            {
                attr.SystemType = updatedSysType;
                attrChanged = true;
            }
            if (getPropertyUpdate(context, "sOSServicePack", attr.OSServicePack, out var updatedServicepak))
            {
                attr.OSServicePack = updatedServicepak;
                attrChanged = true;
            }
			
            if (getPropertyUpdate(context, "sManufacturer", attr.Manufacturer, out var updatedManufecturer))
            {
                attr.Manufacturer = updatedManufecturer;
                attrChanged = true;
            }
            if (getPropertyUpdate(context, "sModel", attr.Model, out var updatedModel))
            {
                attr.Model = updatedModel;
                attrChanged = true;
            }


            DomainRole domainRole;
            if (getPropertyUpdate<DomainRole>(context, "eDomainRole", attr.DomainRole, out domainRole))
            {		
				attr.DomainRole = domainRole;
                attrChanged = true;
            }
            int cpuCount;
            if (getPropertyUpdate<int>(context, "iCPUCount", attr.CPUCount, out cpuCount))
            {
                attr.CPUCount = cpuCount;
                attrChanged = true;
            }

            bool isHyperv;
            if (getPropertyUpdate<bool>(context, "IsHyperVHost", attr.IsHyperVHost, out isHyperv))
            {
                attr.IsHyperVHost = isHyperv;
                attrChanged = true;
            }
            if (getPropertyUpdate(context, "HyperVClusterName", attr.HyperVClusterName, out var clusterName))
            {
                attr.HyperVClusterName = clusterName;
                attrChanged = true;
            }
            
            if (getPropertyUpdate(context, "HyperVConnectionID", attr.HyperVConnectionID, out var connId))
            {
                attr.HyperVConnectionID = connId;
                attrChanged = true;
            }
            // Scales only grow. For example, if HighestSessionCount is 10 and TotalSessions
            // becomes 12, every session counter gets 12, TotalProcesses gets 360 and the highest
            // count becomes 12. A later drop to 5 changes nothing.
            if (context.HasUpdateOn("TotalSessions"))
            {
                var totalSessions = this.oData.TotalSessions;
                if (totalSessions > HighestSessionCount)
                {
                    SetCounterMaxScale("TotalSessions", totalSessions);
                    SetCounterMaxScale("oActiveSessions", totalSessions);
                    SetCounterMaxScale("oIdleSessions", totalSessions);
                    SetCounterMaxScale("oDisconnectedSessions", totalSessions);
                    SetCounterMaxScale("oOtherSessions", totalSessions);
                    SetCounterMaxScale("oUserSessions", totalSessions);
                    SetCounterMaxScale("ICASessions", totalSessions);
                    SetCounterMaxScale("TotalProcesses", totalSessions * 30);
                    UpdateComputerAttributesHighestSessionCount(totalSessions, attr);
                    attrChanged = true;
                }
            }

            ulong totalRAM;
            if (getPropertyUpdate<ulong>(context, "iTotalRAM", attr.TotalRAM, out totalRAM))
            {
                attr.TotalRAM = totalRAM;
                attrChanged = true;
            }
            string value;
            // An empty update is ignored, so stored addresses are never cleared this way. A value
            // like "AA\r\nBB\r\n" becomes "AA;BB" and is compared without regard to case.
            if (context.HasStringUpdate("sPhysicalAddresses", out value) && !string.IsNullOrEmpty(value))
            {
                var addressesSplitted = value.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                var addressesFromRecord = string.Join(";", addressesSplitted);
                if (!string.Equals(addressesFromRecord, attr.PhysicalAddresses, StringComparison.OrdinalIgnoreCase))
                {
                    attr.PhysicalAddresses = addressesFromRecord;
                    attrChanged = true;
                }
            }

            //cpu properties
            if (getPropertyUpdate(context, "CPUModel", attr.CPUModel, out updatedModel))
            {
                attr.CPUModel = updatedModel;
                attrChanged = true;
            }
            // cpuCount is reused as the int out-variable for speed, cores and sockets.
            if (getPropertyUpdate(context, "CPUSpeed", attr.CPUSpeed, out cpuCount))
            {
                attr.CPUSpeed = cpuCount;
                attrChanged = true;
            }
            if (getPropertyUpdate(context, "CPUCores", attr.CPUCores, out cpuCount))
            {
                attr.CPUCores = cpuCount;
                attrChanged = true;
            }
            if (getPropertyUpdate(context, "CPUSockets", attr.CPUSockets, out cpuCount))
            {
                attr.CPUSockets = cpuCount;
                attrChanged = true;
            }

			//entra joined machine
			if (getPropertyUpdate(context, "EntraJoinedHostName", attr.EntraJoinedHostName, out var updatedEntraJoined))
			{
				attr.EntraJoinedHostName = updatedEntraJoined;
				attrChanged = true;
			}

			if (getPropertyUpdate(context, "unitedAssosiationProperty", 
				attr.UnitedAssociationPropertyForComputer, out var unitedAssociationProperty))
			{
				attr.UnitedAssociationPropertyForComputer = unitedAssociationProperty;
				attrChanged = true;
			}

			if (getPropertyUpdate(context, "unitedAssosiationPropertyForConnectionServer",
				attr.UnitedAssociationPropertyForConnectionServer, out var unitedAssociationPropertyForConnectionServer))
			{
				attr.UnitedAssociationPropertyForConnectionServer = unitedAssociationPropertyForConnectionServer;
				attrChanged = true;
			}

			if (getPropertyUpdate(context, "AzureMachineID", attr.AzureMachineId, out var azureMachineId))
			{
				attr.AzureMachineId = azureMachineId;
				attrChanged = true;
			}
			// Attributes are written back and sent to the tree only when at least one value
			// changed.
			if (attrChanged)
            {
                this.ComputerAttributes = attr;
                this.tree.UpdateComputerAttributes(this.ComputerAttributes);
            }			
        }

		private static bool getPropertyUpdate(RecordPropertyUpdateContext context, string propertyName, string currentValue, out string newValue)
        {
            // The comparison ignores case, so a change only in case is not applied.
            return context.HasStringUpdate(propertyName, out newValue) && !string.Equals(newValue, currentValue, StringComparison.OrdinalIgnoreCase);
        }

        private static bool getPropertyUpdate<T>(RecordPropertyUpdateContext context, string propertyname, T currentValue, out T newValue)
            where T : struct
        {
            // Value types are compared with Equals, so an update equal to the current value
            // returns false.
            return context.HasUpdate(propertyname, out newValue) && !newValue.Equals(currentValue);
        }

        /// <summary>
        /// Gets the display string of the given state.
        /// </summary>
        /// <param name="eState">The object's state.</param>
        /// <returns>The state's display string.</returns>
        private string getStatusString(eClientState eState)
        {
            // UpgradeNeeded gets a spaced label, and Different_Agent_Console_Version is shown as
            // "Ready". Every other state uses its enum name, so Disconnected yields the
            // "Disconnected" string that OnAfterPropertiesChanged compares against.
            switch(eState)
            {
                case eClientState.UpgradeNeeded:
                    return "Upgrade Needed";
                case eClientState.Different_Agent_Console_Version:
                    return "Ready";
                default:
                    return eState.ToString();
            }
        }

        #endregion Private Methods

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.Machine;
            }
        }
        #region shorten old date
        public void ResetConnectivity()
        {
            // Clears the control collector id and empties all four distributions in place.
            this.Guid_ControlDataCollector = Guid.Empty;
            SessionsSeverityDistribution.Clear();
            ProcessesSeverityDistribution.Clear();
			SessionsClientMetricsSeverityDistribution.Clear();
            LogicalDisksSeverityDistribution.Clear();
        }

		
        #endregion shorten old data

        #region internal use
        internal void SetLoadProgress(int progUpdate)
		{
			// Writes progress into StateEx without raising any event.
			m_StateEx.Progress = progUpdate;
		}
        #endregion internal use

        #region Public consumpution


        public ResourceScoringDistribution SessionsClientMetricsSeverityDistribution
        {
            get
            {
				return m_SessionsClientMetricsSeverityDistribution;
			}
			set
			{
				// Unlike the three distributions below, this one can be replaced from outside.
				m_SessionsClientMetricsSeverityDistribution = value;
            }
        }

        public ResourceSeverityDistribution SessionsSeverityDistribution
        {
            get
            {
                return this.A_AggregatedSeverityDistribution;
            }
        }

        public ResourceSeverityDistribution ProcessesSeverityDistribution
        {
            get
            {
                return this.A_ProcessesSeverityDistribution;
            }
        }

        public ResourceSeverityDistribution LogicalDisksSeverityDistribution
        {
            get
            {
                return this.E_LogicalDisksSeverityDistribution;
            }
        }
        #endregion Public consumpution

        #region TenantPublicResource

        public override string GetRecordDisplayName()
		{
			// Tries NetBios first, then FQDN, then the tree item's name.
			return oComputerItem.NetBios ?? FQDN ?? oComputerItem.sName;			

		}


        #endregion

		#region ControlAgents

        /// <summary>
        /// Get value of agent GUID
        /// </summary>
        public Guid GetAgentGuid()
        {
            if (Properties.TryGetValue("ObjectGuid", out var guidProp))
            {
                try
                {
                    // A null value gives Guid.Empty, and a string that is not a GUID makes the
                    // constructor throw; the catch below turns that into Guid.Empty too.
                    return ((guidProp.Value == null) ? Guid.Empty : new Guid(guidProp.Value.ToString()));
                }
                catch (Exception) { }
            }
			
            return Guid.Empty;
        }

		#endregion
		#region DEPLOYM_PROB
		// is used in UI as Deployment warning, 
		// can be extended in the future based on specific string value
		public bool HasDeploymentProblems {
			get
			{
				// Any deployment status other than Success counts as a problem.
				return this.oComputerItem.eDeploymentStatus != MachineDeploymentStatus.Success;
			} }
		#endregion

		#region RDP
		public virtual string GetRDPServerAddress()
        {
			// Virtual, so subclasses can return another address; here it is the machine name.
			return this.sName;
		}
        #endregion


        public bool IsWorkstation()
        {
            // Reads the data object, like GetComputerRole, rather than the ServerPurpose property.
            return oData.ServerPurpose == e_ServerPurpose.Workstation;
        }

        /// <summary>
        /// Built from FQDN, so a null FQDN gives just "Machine ".
        /// </summary>
        public override string IncidentSubject => "Machine " + this.FQDN;

        public override string GetSnapshot()
        {
            return base.GetSnapshot();
        }
    }
}
