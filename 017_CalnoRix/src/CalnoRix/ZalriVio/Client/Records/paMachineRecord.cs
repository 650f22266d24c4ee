/*
 * Holds one monitored computer as a repository record. The constructor works out the DNS domain
 * from the tree item and creates the severity distributions and the data wrapper. It then loads
 * the tree item's values into the record properties through ApplyTreeItemUpdate. Connection state
 * lives in one shared ClientStateEx: setting eState or sLastError writes into it and raises
 * StateChanded or ErrorChanged. After each property update, OnAfterPropertiesChanged copies
 * changed hardware and OS values into the computer attributes and pushes them to the tree once,
 * recomputes ExcludeFromView and OAN, and clears the cached hypervisor type. Permission entries
 * are found by walking up the parent chain, ending at a default entry.
 */
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVioEvents.Common.Constants.RecordProperties;
using ZalriVioEvents.Common.Constants.TreeItemProperties;
using ZalriVioSyslog.Client.Models;
using paClient.Core.ComputerHealth;
using CalnoRix;
using CalnoRix.Collections;
using CalnoRix.Configuration.Lib.DataContract;
using CalnoRix.Configuration.Models;
using CalnoRix.ZalriVio.Client.Attributes;
using CalnoRix.ZalriVio.Client.DataCollectors;
using CalnoRix.ZalriVio.Client.DataCollectors.SOLData.Ammendments;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Data.RecordContainers;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using SoftwareInstallations.StartElevatedProcess;
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// IncludeProperty names the private oData property as a string, so that string must follow any
    /// rename of the property.
    /// </summary>
    [MeasureClass(IncludeProperty = "oData")]
    public class paMachineRecord : paRepositoryRecord,ISecurableRecord, IRDPConnection, IHoldAssociationRecord
    {
        private AssociationRecord m_associationRecord;
        
        /// <summary>
        /// Created once in the constructor with a reference back to this record. It is returned by
        /// oData and GetData, and read for TotalSessions and ServerPurpose.
        /// </summary>
        private readonly paMachineRecordData m_oData;
        /// <summary>
        /// Null until IsLinuxMachine first reads the "IsLinux" property. From then on the cached
        /// value is returned, and nothing in this class resets it.
        /// </summary>
        private bool? m_isLinu;
        private string _sLastError;
        /// <summary>
        /// Set only in the constructor, either from the tree item or derived from the FQDN.
        /// </summary>
        private readonly string m_cDomainDns;
        /// <summary>
        /// Cache marker for IsVsphareHypervisor. Null or empty means not yet computed, "NONE" means
        /// no ExtensionType value was found, and anything else is the enum name.
        /// ResetHypervisorTypeCache sets it back to null.
        /// </summary>
        private string m_hypervisorTypeEnum;
        /// <summary>
        /// Only meaningful while m_hypervisorTypeEnum is non-empty.
        /// </summary>
        private bool m_isVsphereHypervisor;
        /// <summary>
        /// These readonly distributions are created once in the constructor. ResetConnectivity
        /// clears them in place instead of replacing them, so references taken from the getters
        /// stay valid.
        /// </summary>
        private readonly ResourceSeverityDistribution m_SessionsSeverityDistribution;
        private readonly ResourceSeverityDistribution m_ProcessesSeverityDistribution;
        private readonly ResourceSeverityDistribution m_LogicalDisksSeverityDistribution;
        /// <summary>
        /// ResetConnectivity sets this back to Guid.Empty; it is separate from the value
        /// GetAgentGuid parses from properties.
        /// </summary>
        internal Guid agentGuid;
        public string VirtualAddress;

        public paMachineRecord(MachineRecordCreationParams param) : base(param)
        {
            var node = param.TreeItem;
            m_cDomainDns = node.DomainDnsName;
            FQDN = node.sFQDN;
            // When the tree item has no DNS domain, everything after the first dot of the FQDN
            // becomes the domain: "host.corp.local" gives "corp.local". An FQDN with no dot leaves
            // the domain empty. The check reads DomainDnsName, which returns the m_cDomainDns
            // value just assigned.
            if (string.IsNullOrEmpty(DomainDnsName)) //in some cases the fqdn is full without an external part, and the domaindns is empty, we need to remove the netbios and the external part and to keep the internal part as the domaindns
            {
                var index = node.sFQDN.IndexOf(".");
                if (index >= 0)
                {
                    var domain = node.sFQDN.Substring(index + 1); //remove the netbios 
                    m_cDomainDns = domain; //take all the internal part as the domaindns
                    // The derived domain is also written back to the tree item, so later reads of
                    // node.DomainDnsName, such as in CreateTreeItemUpdate, see it.
                    node.DomainDnsName = domain;
                }
            }
            m_SessionsSeverityDistribution = new ResourceSeverityDistribution();
            m_ProcessesSeverityDistribution = new ResourceSeverityDistribution();
            SessionsClientMetricsSeverityDistribution = new ResourceScoringDistribution();
            m_LogicalDisksSeverityDistribution = new ResourceSeverityDistribution();
            // These objects are created before ApplyTreeItemUpdate runs. Members such as
            // UpdateComputerAttributesFromContext read oData.
            m_oData = new paMachineRecordData(this);
            oOwnerMachine = new paOwnerMachineID(oGuid);
            // The returned result is not used further. The call matters because it loads the tree
            // item's values into the record properties and sets the counter scales.
            RecordUpdateResult initialUpdate = ApplyTreeItemUpdate();
            
        }

        #region Properties
        /// <summary>
        /// Idle covers exactly four states: None, Unavailable, Error and UpgradeNeeded. Ready,
        /// Disconnected and every other state count as not idle.
        /// </summary>
        public bool bIdle => eState == eClientState.None || eState == eClientState.Unavailable || eState == eClientState.Error || eState == eClientState.UpgradeNeeded;



        public AssociationRecord AssociationRecord
        {
            get => m_associationRecord;

            set => m_associationRecord = value;
        }
        private readonly ClientStateEx m_stateEx = new ClientStateEx();

        public event EventHandler StateChanded;
        public event EventHandler ErrorChanged;
        public event EventHandler CommunicationBroken;

        internal void OnCommunicationBroken()
        {
            CommunicationBroken?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The base writes its parameters first, so the values set here override them. For a Linux
        /// machine whose action runs anywhere other than the management server or configuration
        /// service, the target agent is blanked and the auditing agent id becomes this record's
        /// ObjectGuid.
        /// </summary>
        public override void WriteActionParameters(paAction action, Instruction oInstruction)
        {
            base.WriteActionParameters(action, oInstruction);

            if (oInstruction.ExecutionContext != eActionExecutionContext.ManagementServer &&
                oInstruction.ExecutionContext != eActionExecutionContext.ConfigurationService && IsLinuxMachine)
            {
                action.sTargetAgent = string.Empty;
                action.AuditingInfo.SAgentId = ObjectGuid;
            }
        }
        
        private paMachineRecordData oData
        {
            get { return m_oData; }
        }

        /// <summary>
        /// A direct cast, so this throws if treeItem is any other type. CreateTreeItemUpdate uses
        /// "as" instead.
        /// </summary>
        public cuComputerTreeItem oComputerItem
        {
            get { return (cuComputerTreeItem) treeItem; }
        }

        /// <summary>
        /// Reads and writes go straight to the tree item. The value can be null, which is why
        /// readers below use ?. and ??.
        /// </summary>
        public cuComputerAttributes ComputerAttributes
        {
            get { return oComputerItem.ComputerAttributes; }
            set { oComputerItem.ComputerAttributes = value; }
        }

        protected override string GetDescriptionPermissionId()
        {
            return "017911AC-BA80-410F-B9AE-1ED372218870";
        }

        public ClientStateEx StateEx => m_stateEx;

        /// <summary>
        /// The new state is always stored. If it equals the old state, the setter returns early, so
        /// no timestamp is set and no event is raised. On a change to Ready, sLastError is set to
        /// the record name. On Different_Agent_Console_Version, a fixed message is set. Either
        /// assignment raises ErrorChanged before StateChanded fires. LastTimeStateChnged uses local
        /// time.
        /// </summary>
        public eClientState eState
        {
            get { return m_stateEx.State; }
            set
            {
                var isChanged = m_stateEx.State != value;
                m_stateEx.State = value;
                if (!isChanged)
                    return;
                if (value == eClientState.Ready)
                    sLastError = this.sName;
                if (value == eClientState.Different_Agent_Console_Version )
                {
                    sLastError = "Outdated Agent version - upgrade to get full data";
                }

                LastTimeStateChnged = DateTime.Now;
                StateChanded?.Invoke(this, new EventArgs());
            }
        }

        public bool IsReconnectEstablished { get; set; }
        public bool IsConnectionBroken { get; set; }

        public string StatusString()
        {
            return GetStatusString(eState);
        }

        public ConnectionType ConnectionType { get; set; }
        public string ConnectionTypeString()
        {
            // With state None the string for ConnectionType.None is reported, whatever
            // ConnectionType holds.
            return eState == eClientState.None ? ConnectionType.None.ToRecordsDBValue(): ConnectionType.ToRecordsDBValue() ;
        }

        public DateTime LastTimeStateChnged { get; set; }

        
        public DateTime LastUpdateTimestamp { get; set; }

        public paMachineRecordData GetData()
        {
            return oData;
        }


        public Version Version { get; set; }

        public override ISecurableRecord SecurableRecord => this;

        /// <summary>
        /// The search starts at Parent, so the machine's own ObjectGuid is never looked up.
        /// </summary>
        public PermissionEntryModel GetPermissionEntry(string entryId, ISecurityPoliciesComponent securityPoliciesComponent)
        {
            return GetPermissionEntry(Parent, entryId, securityPoliciesComponent);
        }

        /// <summary>
        /// Walks up the ancestors, asking for an entry on each one's ObjectGuid, and returns the
        /// first non-null entry. For a machine under folder A under root, it checks A, then root,
        /// then the default entry. If TryGetDefaultPermissionEntry finds nothing, whatever it put
        /// in model is returned.
        /// </summary>
        private static PermissionEntryModel GetPermissionEntry(paRepositoryRecord parent, string entryId, ISecurityPoliciesComponent securityPoliciesComponent)
        {
            if (parent == null)
            {
                securityPoliciesComponent.TryGetDefaultPermissionEntry(entryId, out var model);
                return model;
            }

            var entry = securityPoliciesComponent.GetItemPermissionEntry(parent.ObjectGuid, entryId);

            if (entry == null)
                entry = GetPermissionEntry(parent.Parent, entryId, securityPoliciesComponent);

            return entry;
        }

        /// <summary>
        /// There is no equality check, so every assignment raises ErrorChanged, even with the same
        /// text. The value is also copied into m_stateEx.ErrorMessage.
        /// </summary>
        public string sLastError
        {
            get { return _sLastError; }
            set
            {
                _sLastError = value;
                m_stateEx.ErrorMessage = value;
                this.ErrorChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsDotNetDeployRequired { get; set; }

        /// <summary>
        /// This throws if "sName" is missing or its value is null. ObjectName below catches any
        /// exception and returns an empty string instead.
        /// </summary>
        public override string NameColumn => Properties["sName"].Value.ToString();

        public override string ObjectName
        {
            get
            {
                try
                { return Properties["sName"].Value.ToString(); }
                catch { return string.Empty; }
            }
        }
        public string FQDN { get; set; }

        public string NetBios
        {
            get { return oComputerItem.NetBios; }
        }

        public int iPort
        {
            get { return oComputerItem.iPort; }
        }

        public string DomainDnsName => m_cDomainDns;

        public string MACAddresses => ComputerAttributes?.PhysicalAddresses;

        public int HighestSessionCount => ComputerAttributes?.HighestSessionCount ?? 0;

        /// <summary>
        /// The result is true only when the stored value is a boxed bool equal to true. Any other
        /// type, such as the string "true", yields false because the "as bool?" gives null.
        /// </summary>
        public bool IsLinuxMachine
        {
            get
            {
                if (m_isLinu == null)
                {
                    if (Properties.TryGetValue("IsLinux", out var p))
                    {
                        m_isLinu = p.Value != null && ((p.Value as bool?) == true);
                    }
                    else
                    {
                        m_isLinu = false;
                    }
                }

                return m_isLinu.Value;
            }
        }

        /// <summary>
        /// Allows 30 processes per session: 4 sessions give 120, and no attributes give 0.
        /// </summary>
        public int ProcessesMaxScale => HighestSessionCount * 30;

        /// <summary>
        /// Different_Agent_Console_Version counts as ready, in line with GetStatusString showing it
        /// as "Ready".
        /// </summary>
        public bool IsReady => eState == eClientState.Ready || eState == eClientState.Different_Agent_Console_Version;

        public override bool IsConnected => this.IsReady;

        /// <summary>
        /// Only the attributes object passed in is changed. The caller decides whether and when it
        /// is pushed to the tree.
        /// </summary>
        private void SetHighestSessionCount(int count, cuComputerAttributes attr)
        {
            attr.HighestSessionCount = count;
        }

        /// <summary>
        /// The ?. covers a null Properties collection only; in that case the result is false.
        /// </summary>
        public bool HasCitirxLicensing => this.Properties?["hasCitirxLicensing"].GetProeprtyData<bool>() ?? false;
        /// <summary>
        /// The first call with non-null Properties reads ExtensionType and caches both the name and
        /// the result. Later calls return the cache until ResetHypervisorTypeCache clears it after
        /// an ExtensionType update. When Properties is null, nothing is cached and false is
        /// returned. The stored value must unbox to ExtensionTypes.
        /// </summary>
        public bool IsVsphareHypervisor
        {
            get
            {
                if (!string.IsNullOrEmpty(m_hypervisorTypeEnum))
                {
                    return m_isVsphereHypervisor;
                }

                if (Properties != null)
                {
                    object extnType = GetRecordPropertyValue("ExtensionType");

                    if (extnType != null)
                    {
                        ExtensionTypes extensionType = (ExtensionTypes)extnType;
                        m_hypervisorTypeEnum = Convert.ToString(extensionType);
                        m_isVsphereHypervisor = extensionType == ExtensionTypes.Vmware;
                    }
                    else
                    {
                        m_hypervisorTypeEnum = "NONE";
                        m_isVsphereHypervisor = false;
                    }
                }

                return m_isVsphereHypervisor;
            }
        }

        /// <summary>
        /// Unlike IsVsphareHypervisor, this is not cached and reads ExtensionType on every call. It
        /// is true for the five listed extension types and false when the value is absent.
        /// </summary>
        public bool IsHypervisor
        {
            get
            {
                if (Properties != null)
                {
                    object extnType = GetRecordPropertyValue("ExtensionType");

                    if (extnType != null)
                    {
                        ExtensionTypes extensionType = (ExtensionTypes)extnType;
                        if (extensionType == ExtensionTypes.Vmware ||
                            extensionType == ExtensionTypes.VmwareSccm ||
                            extensionType == ExtensionTypes.Nutanix ||
                            extensionType == ExtensionTypes.VmWareSccmNew ||
                            extensionType == ExtensionTypes.NutanixSccm)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The nullable return is null only when GetData yields null; otherwise it is the purpose
        /// held by the record data.
        /// </summary>
        public e_ServerPurpose? GetComputerRole()
        {
            paMachineRecordData data = GetData();
            if (data == null) return null;
            return data.ServerPurpose;

        }

        /// <summary>
        /// Reads the "ServerPurpose" property directly, while GetComputerRole and IsWorkstation go
        /// through oData.
        /// </summary>
        public e_ServerPurpose ServerPurpose => this.Properties["ServerPurpose"].GetProeprtyData<e_ServerPurpose>();

        /// <summary>
        /// Counter scales are set before any property is applied. A HighestSessionCount of 10 gives
        /// TotalSessions and oUserSessions a maximum of 10 and TotalProcesses a maximum of 300.
        /// Every property from the tree item snapshot then goes through UpdateProperty within one
        /// update context, which is disposed at the end of the using block.
        /// </summary>
        private RecordUpdateResult ApplyTreeItemUpdate()
        {
            RecordUpdateResult updateResult = CreateUpdateResult();
            using (var pc = CreateUpdateContext())
            {
                var total = GetCounter("TotalSessions");
                total.MaxScale =
                    GetCounter("oUserSessions").MaxScale = HighestSessionCount;
                GetCounter("TotalProcesses").MaxScale = ProcessesMaxScale;
                foreach (PropertyUpdate up in CreateTreeItemUpdate().Properties)
                    UpdateProperty(up.PropertyName, up.Value, pc, updateResult);
            }

            return updateResult;
        }

        /// <summary>
        /// True only for Disconnected. OnAfterPropertiesChanged applies a stricter rule that also
        /// depends on the association mask.
        /// </summary>
        public bool ExcludeFromView()
        {
            return this.eState == eClientState.Disconnected;
        }

        /// <summary>
        /// Builds a property snapshot from the tree item and the current state. "sName" prefers
        /// NetBios over the item name. When there are no attributes, only eDomainRole is sent, as
        /// Unknown. HypervisorType, UptimeInDays and both input-delay values are always written as
        /// placeholders, so applying this snapshot overwrites any earlier values.
        /// </summary>
        public ZalriVioRecordData CreateTreeItemUpdate()
        {
            ZalriVioRecordData result = new ZalriVioRecordData(EntityName, ID);
            cuComputerTreeItem nodeItem = treeItem as cuComputerTreeItem;
            result.AddOrUpdateProperty("ExcludeFromView", ExcludeFromView());
            result.AddOrUpdateProperty("sName", nodeItem?.NetBios ?? nodeItem?.sName);
            result.AddOrUpdateProperty("sPrimaryDnsDomain", nodeItem.DomainDnsName);

            result.AddOrUpdateProperty("Status", GetStatusString(eState));
            result.AddOrUpdateProperty("ConnectionType", ConnectionTypeString());

            result.AddOrUpdateProperty("Description", Description);
            result.AddOrUpdateProperty("ParentFolderPath", this.sFolderPath);
            result.AddOrUpdateProperty("NetBios", NetBios);

            var attr = ComputerAttributes;

            if (attr == null)
                result.AddOrUpdateProperty("eDomainRole", DomainRole.Unknown);
            else
            {
                result.AddOrUpdateProperty("eDomainRole", attr.DomainRole);
                result.AddOrUpdateProperty("sOSCaption", attr.OSCaption);
                result.AddOrUpdateProperty("sSystemType", attr.SystemType);
                result.AddOrUpdateProperty("iCPUCount", attr.CPUCount);
                result.AddOrUpdateProperty("sManufacturer", attr.Manufacturer);
                result.AddOrUpdateProperty("sOSServicePack", attr.OSServicePack);
                result.AddOrUpdateProperty("sModel", attr.Model);
                // The attributes hold addresses joined with semicolons by
                // UpdateComputerAttributesFromContext; they are reformatted here before being
                // sent.
                result.AddOrUpdateProperty("sPhysicalAddresses", attr.PhysicalAddresses.ConvertToUpperDashFormat());
                result.AddOrUpdateProperty("iTotalRAM", attr.TotalRAM);
                result.AddOrUpdateProperty("IsHyperVHost", attr.IsHyperVHost);
                result.AddOrUpdateProperty("HyperVClusterName", attr.HyperVClusterName);
                result.AddOrUpdateProperty("HyperVConnectionID", attr.HyperVConnectionID);

                result.AddOrUpdateProperty("CPUModel", attr.CPUModel);
                result.AddOrUpdateProperty("CPUSpeed", attr.CPUSpeed);
                result.AddOrUpdateProperty("CPUCores", attr.CPUCores);
                result.AddOrUpdateProperty("CPUSockets", attr.CPUSockets);
            }

            result.AddOrUpdateProperty("HypervisorType", "N/A");
            result.AddOrUpdateProperty("UptimeInDays", PerfData.NA);
            result.AddOrUpdateProperty("AvgUserInputDelay", PerfData.NA);
            result.AddOrUpdateProperty("MaxUserInputDelay", PerfData.NA);
            return result;
        }

        /// <summary>
        /// The record serves as its own data collector and information source, so this and
        /// GetInformationSourceId both return oGuid.
        /// </summary>
        public override Guid GetDataCollectorId()
        {
            return oGuid;
        }

        public override Guid GetInformationSourceId()
        {
            return oGuid;
        }

        /// <summary>
        /// The base runs first. Then the attributes are synced and the hypervisor cache is reset,
        /// before the derived properties below are recomputed.
        /// </summary>
        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);
            UpdateComputerAttributesFromContext(context);
            ResetHypervisorTypeCache(context);

            // The exclusion target is true when Status is empty or "Disconnected", but it is
            // forced to false unless AssociationMask equals 1. Status "Disconnected" with mask 1
            // gives true; with mask 3 it gives false. A missing mask converts to 0 and a missing
            // flag to false. The property is written only when the value actually changes.
            if(context.HasUpdateOn("Status") || context.HasUpdateOn("AssociationMask"))
            {
                string status =Convert.ToString(GetRecordPropertyValue("Status"));
                bool isExcludedFromView = Convert.ToBoolean(GetRecordPropertyValue("ExcludeFromView"));
                bool isExcludedFromViewToBeChangedTo = string.IsNullOrEmpty(status) || (status == eClientState.Disconnected.ToString());
                
                var associationMask = Convert.ToInt32(GetRecordPropertyValue("AssociationMask"));
                if(associationMask != 1)
                {
                    isExcludedFromViewToBeChangedTo = false;
                }

                if (isExcludedFromViewToBeChangedTo != isExcludedFromView)
                {
                    UpdateProperty("ExcludeFromView", isExcludedFromViewToBeChangedTo, context, result);
                }
            }

            // OAN takes the FQDN only when ConnectionType matches the Outbound value, ignoring
            // case. Any other connection type clears OAN to null.
            if (context.HasUpdateOn("ConnectionType"))
            {
                var str = Convert.ToString(GetRecordPropertyValue("ConnectionType"));
                string oan = null;
                if (string.Compare(ConnectionType.Outbound.ToRecordsDBValue(), str, true) == 0)
                {
                    oan = this.FQDN;
                }
                UpdateProperty("OAN", oan, context,result);
            }
        }

        private void ResetHypervisorTypeCache(RecordPropertyUpdateContext context)
        {
            if(context.HasUpdateOn("ExtensionType"))
                m_hypervisorTypeEnum = null;
        }

        /// <summary>
        /// When no attributes exist yet, a new object keyed by sName is built, but it is stored
        /// only if some field differs. String fields are compared ignoring case, so a case-only
        /// change is dropped. All changes are collected and pushed to the tree once at the end.
        /// </summary>
        private void UpdateComputerAttributesFromContext(RecordPropertyUpdateContext context)
        {
            cuComputerAttributes computerAttr = ComputerAttributes ?? new cuComputerAttributes { CompuersFK = this.sName };

            bool hasChanged = false;

            if (HasStringChange(context, "sOSCaption", computerAttr.OSCaption,out var value))
            {
                computerAttr.OSCaption = value;
                hasChanged = true;
            }
            if (HasStringChange(context, "sSystemType", computerAttr.SystemType, out value))
            {
                computerAttr.SystemType = value;
                hasChanged = true;
            }

            if (HasStringChange(context, "sOSServicePack", computerAttr.OSServicePack, out value))
            {
                computerAttr.OSServicePack = value;
                hasChanged = true;
            }
            if (HasStringChange(context, "sManufacturer", computerAttr.Manufacturer, out  value))
            {
                computerAttr.Manufacturer = value;
                hasChanged = true;
            }

            if (HasStringChange(context, "sModel", computerAttr.Model,out value))
            {
                computerAttr.Model = value;
                hasChanged = true;
            }

            if (HasValueChange(context, "eDomainRole", computerAttr.DomainRole, out DomainRole domainRole))
            {
                computerAttr.DomainRole = domainRole;
                hasChanged = true;
            }

            if (HasValueChange(context, "iCPUCount", computerAttr.CPUCount, out int cpuCount))
            {
                computerAttr.CPUCount = cpuCount;
                hasChanged = true;
            }

            if (HasValueChange(context, "IsHyperVHost", computerAttr.IsHyperVHost, out bool isHyperVHost))
            {
                computerAttr.IsHyperVHost = isHyperVHost;
                hasChanged = true;
            }

            if (HasStringChange(context, "HyperVClusterName", computerAttr.HyperVClusterName, out value))
            {
                computerAttr.HyperVClusterName = value;
                hasChanged = true;
            }

            if (HasStringChange(context, "HyperVConnectionID", computerAttr.HyperVConnectionID, out value))
            {
                computerAttr.HyperVConnectionID = value;
                hasChanged = true;
            }
            // Scales only grow. With HighestSessionCount 5 and a new total of 8, every session
            // counter gets a maximum of 8, TotalProcesses gets 240 and the highest count becomes
            // 8. A lower total changes nothing. HighestSessionCount reads the stored attributes,
            // so with none stored it is 0 and any positive total applies.
            if (context.HasUpdateOn("TotalSessions"))
            {
                int count = oData.TotalSessions;
                if (count > HighestSessionCount)
                {
                    SetCounterMaxScale("TotalSessions", count);
                    SetCounterMaxScale("oActiveSessions", count);
                    SetCounterMaxScale("oIdleSessions", count);
                    SetCounterMaxScale("oDisconnectedSessions", count);
                    SetCounterMaxScale("oOtherSessions", count);
                    SetCounterMaxScale("oUserSessions", count);
                    SetCounterMaxScale("ICASessions", count);
                    SetCounterMaxScale("TotalProcesses", count * 30);
                    SetHighestSessionCount(count, computerAttr);
                    hasChanged = true;
                }
            }



            if (HasValueChange(context, "iTotalRAM", computerAttr.TotalRAM, out ulong totalRAM))
            {
                computerAttr.TotalRAM = totalRAM;
                hasChanged = true;
            }

            // Line-break separated addresses are joined with semicolons: "AA\r\nBB\r\n" becomes
            // "AA;BB". An empty or null update is ignored, so the existing addresses are kept.
            if (context.HasStringUpdate("sPhysicalAddresses", out value))
            {
                if (!string.IsNullOrEmpty(value))
                {
                    string[] indexedValues = value.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    value = string.Join(";", indexedValues);
                    if (!string.Equals(value, computerAttr.PhysicalAddresses, StringComparison.OrdinalIgnoreCase))
                    {
                        computerAttr.PhysicalAddresses = value;
                        hasChanged = true;
                    }
                }
            }

            if (HasStringChange(context, "CPUModel", computerAttr.CPUModel, out value))
            {
                computerAttr.CPUModel = value;
                hasChanged = true;
            }

            if (HasValueChange(context, "CPUSpeed", computerAttr.CPUSpeed, out int speed))
            {
                computerAttr.CPUSpeed = speed;
                hasChanged = true;
            }

            if (HasValueChange(context, "CPUCores", computerAttr.CPUCores, out int cores))
            {
                computerAttr.CPUCores = cores;
                hasChanged = true;
            }

            if (HasValueChange(context, "CPUSockets", computerAttr.CPUSockets, out int sockets))
            {
                computerAttr.CPUSockets = sockets;
                hasChanged = true;
            }

            if (HasStringChange(context, "EntraJoinedHostName", computerAttr.EntraJoinedHostName, out value))
            {
                computerAttr.EntraJoinedHostName = value;
                hasChanged = true;
            }

            if (HasStringChange(context, "unitedAssosiationProperty", computerAttr.UnitedAssociationPropertyForComputer, out value))
            {
                computerAttr.UnitedAssociationPropertyForComputer = value;
                hasChanged = true;
            }


            if (HasStringChange(context, "unitedAssosiationPropertyForConnectionServer", computerAttr.UnitedAssociationPropertyForConnectionServer, out value))
            {
                computerAttr.UnitedAssociationPropertyForConnectionServer = value;
                hasChanged = true;
            }


            if (HasStringChange(context, "AzureMachineID", computerAttr.AzureMachineId, out value))
            {
                computerAttr.AzureMachineId = value;
                hasChanged = true;
            }

            // Assigning back is what stores a newly built attributes object on the tree item
            // before it is pushed.
            if (hasChanged)
            {
                ComputerAttributes = computerAttr;
                tree.UpdateComputerAttributes(ComputerAttributes);
            }
        }

        /// <summary>
        /// Reports a change only if the context carries an update for the property and the new text
        /// differs ignoring case; two nulls count as equal. newValue is whatever the context
        /// supplied.
        /// </summary>
        private static bool HasStringChange(RecordPropertyUpdateContext context, string propName, string oldValue, out string newValue)
        {
            if (context.HasStringUpdate(propName, out newValue))
            {
                return !string.Equals(newValue, oldValue, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// Compares with Equals, so a change is reported only for an update with a different value.
        /// newValue comes from the context even when false is returned.
        /// </summary>
        private static bool HasValueChange<T>(RecordPropertyUpdateContext context, string propName, T oldValue, out T newValue) where T : struct, IComparable
        {
            if (context.HasUpdate<T>(propName, out newValue))
            {
                return !newValue.Equals(oldValue);
            }

            return false;
        }

        /// <summary>
        /// UpgradeNeeded gets a spaced label and Different_Agent_Console_Version is shown as
        /// "Ready". Every other state uses its enum name, which is what OnAfterPropertiesChanged
        /// compares against for Disconnected.
        /// </summary>
        private string GetStatusString(eClientState eState)
        {
            switch (eState)
            {
                case eClientState.UpgradeNeeded:
                    return "Upgrade Needed";
                case eClientState.Different_Agent_Console_Version:
                    return eClientState.Ready.ToString();
            }

            return eState.ToString();
        }

        public override eEntityType EntityType => eEntityType.Computer;

        /// <summary>
        /// Clears the agent identity and all four distributions but leaves eState and the error
        /// text unchanged.
        /// </summary>
        public void ResetConnectivity()
        {
            agentGuid = Guid.Empty;

            m_SessionsSeverityDistribution.Clear();
            m_ProcessesSeverityDistribution.Clear();
            SessionsClientMetricsSeverityDistribution.Clear();
            m_LogicalDisksSeverityDistribution.Clear();

        }

        /// <summary>
        /// Unlike the other three, this distribution has a public setter, so ResetConnectivity
        /// clears whichever instance is current.
        /// </summary>
        public ResourceScoringDistribution SessionsClientMetricsSeverityDistribution { get; set; }
        public ResourceSeverityDistribution SessionsSeverityDistribution { get => m_SessionsSeverityDistribution;  }

        public ResourceSeverityDistribution ProcessesSeverityDistribution { get => m_ProcessesSeverityDistribution; }

        public ResourceSeverityDistribution LogicalDisksSeverityDistribution { get => m_LogicalDisksSeverityDistribution; }

        /// <summary>
        /// Falls back only on null, not on empty: NetBios first, then FQDN, then the tree item's
        /// name.
        /// </summary>
        public override string GetRecordDisplayName()
        {
            return oComputerItem.NetBios ?? FQDN ?? oComputerItem.sName;
        }

        /// <summary>
        /// The percentage is stored as given; no range is checked here.
        /// </summary>
        internal void SetProgress(int percentage)
        {
            m_stateEx.Progress = percentage;
        }

        /// <summary>
        /// Parses the "ObjectGuid" property. A missing key, a null value or unparseable text all
        /// give Guid.Empty, because parse errors are caught.
        /// </summary>
        public Guid GetAgentGuid()
        {
            if (Properties.TryGetValue("ObjectGuid", out var p))
            {
                try
                {
                    if (p.Value != null)
                        return new Guid(p.Value.ToString());
                }
                catch (Exception)
                { }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Any deployment status other than None counts as a problem.
        /// </summary>
        public bool HasDeploymentProblems =>
            this.oComputerItem.eDeploymentStatus != DeploymentStatus.None;

		/// <summary>
		/// Uses the record name; derived types may override this with another address.
		/// </summary>
		public virtual string GetRDPServerAddress()
		{
			return sName;
		}

        public bool IsWorkstation()
        {
            return this.oData.ServerPurpose == e_ServerPurpose.Workstation;
        }

        /// <summary>
        /// With FQDN null or empty, the subject is just "Machine ".
        /// </summary>
        public override string IncidentSubject => $"Machine {this.FQDN}";

        public override string GetSnapshot()
        {
            return base.GetSnapshot();

        }
        #endregion
    }
}
