/*
 * Maps a column name to a short legend that says which number stands for which state in that
 * column, so a caller can show it next to the column's numeric values. The constructor builds the
 * whole lookup table once, and GetNote only reads it, so an instance never changes after
 * construction. Many column names share one legend constant, and GetNote returns null for any
 * column that has no legend.
 */
using System;
using System.Collections.Generic;

namespace paConsole.UI.Common
{
    public class FilterNotes
    {
        /// <summary>
        /// Built only by FillFilterTypesDictionary and never written afterwards. It uses the
        /// default string comparer, so lookups are case-sensitive and exact: "status" does not find
        /// the "Status" entry, and "hzConnectionServerLicenseHealth" must keep its lowercase first
        /// letter.
        /// </summary>
        Dictionary<string, string> _filterTypesDictionary;

        /// <summary>
        /// Legends are display text only and nothing here parses them. This one is shared by both
        /// AWS status columns and folds two states into each of codes 2 and 3.
        /// </summary>
        const string AWSSTATUS = "OK = 1, Insufficient Data and Initializing = 2, Unknown and Impaired = 3.";

        const string CONNECTIONSTATE = "Connected = 0, Disconnected = 1, NotResponding = 2";
        const string HZSERVERHEALTHSTATUS = "OK = 1, Unknown = 2, Not Responding = 3";
        const string HZSUBSCRIPTIONLICENSEHEALTH = "Valid = 1, Valid / Unsynced = 2, Expired = 3";

        const string NTPSTATUS = "Not running = 0, Running = 1";
        const string VIRTUALMACHINESNAPSHOTEXISITS = "Not exists = 0, Exists = 1";

        /// <summary>
        /// Same text as HZRDSSERVERHEALTH but a separate constant, so editing one leaves the other
        /// column's legend unchanged.
        /// </summary>
        const string HZHEALTHSTATUS = "Disabled = 0, OK = 1, Warning = 2, Error = 3";
        const string HZSERVERLOADPREFERENCE = "Unknown = 1, Light = 2, Normal = 3, Heavy = 4, Block = 5";
        const string HZRDSSERVERHEALTH = "Disabled = 0, OK = 1, Warning = 2, Error = 3";
        const string CONNECTORSTATUS = "Connected = 1, Disconnected = 2";
        const string VERSIONSTATE = "Updated = 1, Outdated = 2";

        const string AZUREPROVSTATE = "Succeeded = 0, Failed = 1, Canceled = 2, In Progress = 3, Deleting = 4";
        const string AZSTATUS = "Enabled = 0, Disabled = 1, Past Due = 2, Warned = 3, Deleted = 4";
        const string AZUREDiskState = "Attached = 0, Unattached = 1, Active SAS = 2, Reserved = 3, Ready To Upload = 4, Active Upload = 5";
        /// <summary>
        /// Groups are separated by semicolons rather than commas, and the codes jump 0, 5, 10
        /// instead of counting up by one.
        /// </summary>
        const string AZUREPOWERSTATE = "Deallocated, Stopped, Unknown = 0; Stopping, Deallocating = 5; Running, Starting = 10";

        const string AVDAGENTLASTUPDATERESULT = "Succeeded = 1, Initial / Pending / Started = 2, Failed = 3";
        const string AVDHEALTHCHECKRESULT = "Success / Host Shutdown = 1, Unknown = 2, Failed = 3";
        const string AVDSCREENCAPTUREPROTECTION = "Enabled - Capture on client only / Enabled = 2, Disabled = 3";
        const string AVDSTATE = "Available / Shutdown = 1, NeedsAssistance / Upgrading / ... = 2, Disconnected / Unavailable / ... = 3";
        const string AVDREGISTRATION = "Registered = 1, Unregistered = 2";
        const string AVDSESSIONSTATE = "Active / LogOff / UserProfileDiskMounted = 1, Disconnected / Pending = 2, Unknown = 3";

        const string THINPROVISIONED = "Thick = 0, Thin = 1";

        const string AVDRDPSESSIONCONNECTIONTYPE = "RDP Shortpath = 1, Reverse Connect = 2";
        const string AVDRDMSESSIONCONNECTIONTRANSPORT = "URCP enhanced UDP = 1, TCP = 2";

        const string HEALTH = "Healthy = 1, Warning = 2, Critical = 3";
        /// <summary>
        /// Same text as HEALTH, kept separate so the FSLogix health legend can change on its own.
        /// </summary>
        const string FSLOGIXHEALTH = "Healthy = 1, Warning = 2, Critical = 3";
        const string FSLOGIXAPPMASKINGHEALTH = "Healthy = 1, Unhealthy = 2";
        const string FSLOGIXDISKCOMPACTIONCOMPATIBILITY = "Fully Compatible = 1, Incompatible Version / Defragmentation Service is Disabled = 2";

        const string VHACONFIGURATIONSSTATUS = "OK = 0, NOT_CONTACTED = 1, PROBLEM = 2, STALE = 3";
        const string VMWAREVIEWSERVICESTATUS = "DOWN / NOT_REACHABLE = 0, UP / PARTIAL_RUNNING = 1, RUNNING = 2";
        /// <summary>
        /// Same mapping as BINARY_FALSE_TRUE, only listed with 1 first.
        /// </summary>
        const string VMWAREVIEWCERTVALIDITYSTATUS = "True = 1, False = 0";
        const string VIEWQUIESCEMODE = "True = 1, False = 0";

        const string NTFSDIRTYBITSTATE = "Unknown / NotMounted / NonNTFS = 0, Clean = 1, Dirty = 2";

        /// <summary>
        /// Reversed against BINARY_DISABLED_ENABLED: here 0 means Enabled. The two constants can't
        /// be swapped between columns without flipping the meaning.
        /// </summary>
        const string AVDRDPSHORTPATH = "Enabled = 0, Disabled = 1";
        const string AVDAPPLICATIONSTATUS = "Enabled = 1, Disabled = 2";
        const string BINARY_DISABLED_ENABLED = "Disabled = 0, Enabled = 1";
        const string BINARY_FALSE_TRUE = "False = 0, True = 1";
        /// <summary>
        /// Starts at 1, not 0, so it can't be replaced by BINARY_FALSE_TRUE.
        /// </summary>
        const string AVDDRAINMODE = "False = 1, True = 2";
        /// <summary>
        /// Used for both the Teams WebSocket service column and the FsLogixService column.
        /// </summary>
        const string AVDTEAMSWEBSOCKETSERVICESTATUS = "Not Installed / Running = 1, (Start / Pause / Continue / Stop) Pending = 2, Stopped / Paused = 3";

        const string XDESKDESKTOPSERVICESTATE = "Running = 1, Not Installed = 2, Stopped / Paused / (Start / Pause / Continue / Stop) Pending = 3";
        /// <summary>
        /// Listed from highest to lowest code, and 5 (Always) ranks above Critical.
        /// </summary>
        const string EVENTLOGLEVEL = "Always = 5, Critical = 4, Error = 3, Warning = 2, Information = 1, Verbose = 0";

        /// <summary>
        /// The table is filled here, so the field is set before any call to GetNote.
        /// </summary>
        public FilterNotes()
        {
            this.FillFilterTypesDictionary();
        }

        private void FillFilterTypesDictionary()
        {
            // The collection initializer calls Add for each entry, so a repeated key throws
            // ArgumentException while the constructor runs. Each column name may appear only once,
            // but values may repeat freely. The //AWS, //Azure and similar lines are labels only;
            // Azure appears twice, and lookups ignore grouping.
            this._filterTypesDictionary = new Dictionary<string, string>()
            {
                //AWS
                { "AwsInstanceStatus", AWSSTATUS },
                { "AwsSystemStatus", AWSSTATUS },
                
                { "Hyperthreading", BINARY_DISABLED_ENABLED },

                //VMware ESX
                { "MaintenanceMode", BINARY_DISABLED_ENABLED },
                { "SSHenabled", BINARY_DISABLED_ENABLED },
                
                //VMWare VCenter
                { "HAStatus", BINARY_DISABLED_ENABLED },
                { "DRSStatus", BINARY_DISABLED_ENABLED },
                
                //Azure
                { "AzureBootDiagnosticState", BINARY_DISABLED_ENABLED },
                { "AzureEncryptionState", BINARY_DISABLED_ENABLED },
                { "AzureWinAutoUpdates", BINARY_DISABLED_ENABLED },
                { "AzureAgentProvEnabled", BINARY_DISABLED_ENABLED },

                //HorizonView / CVAD
                { "hzConnectionServerCertificateValid", BINARY_FALSE_TRUE },
                { "hzConnectionServerLicenseHealth", BINARY_FALSE_TRUE },
                { "ConnectionState", CONNECTIONSTATE },
                { "HzServerHealthStatus", HZSERVERHEALTHSTATUS },
                { "HzSubscriptionLicenseHealth", HZSUBSCRIPTIONLICENSEHEALTH },
                { "NTPStatus", NTPSTATUS },
                { "VirtualMachineSnapshotExists", VIRTUALMACHINESNAPSHOTEXISITS },
                { "HzHealthStatus", HZHEALTHSTATUS },
                { "hzServerLoadPreference", HZSERVERLOADPREFERENCE },
                { "hzRdsServerHealth", HZRDSSERVERHEALTH },
                { "ConnectorStatus", CONNECTORSTATUS },
                { "VersionState", VERSIONSTATE },

                //Azure
                { "AzureProvState", AZUREPROVSTATE },
                { "AzureProvisioningState", AZUREPROVSTATE },
                { "AzStatus", AZSTATUS },
                { "AzureDiskState", AZUREDiskState },
                { "AzurePowerState", AZUREPOWERSTATE },

                //AVD
                { "AvdAgentLastUpdateResult", AVDAGENTLASTUPDATERESULT },
                { "AvdDomainJoinedHealthCheckResult", AVDHEALTHCHECKRESULT },
                { "AvdSxSStackHealthCheckResult", AVDHEALTHCHECKRESULT },
                { "AvdMonitoringAgentHealthCheckResult", AVDHEALTHCHECKRESULT },
                { "AvdMetaDataServiceHealthCheckResult", AVDHEALTHCHECKRESULT },
                { "AvdAppAttachServiceHealthCheckResult", AVDHEALTHCHECKRESULT },
                { "AvdDomainTrustHealthCheckResult", AVDHEALTHCHECKRESULT },

                { "AvdState", AVDSTATE },
                { "AvdRegistration", AVDREGISTRATION },
                { "AvdTeamsWebSocketServiceStatus", AVDTEAMSWEBSOCKETSERVICESTATUS },
                { "AvdSessionState", AVDSESSIONSTATE },

                //FSLogix
                { "ApplicationStatus", AVDAPPLICATIONSTATUS },
                { "Health", HEALTH },
                { "NTFSDirtyBitState", NTFSDIRTYBITSTATE },
                { "ThinProvisioned", THINPROVISIONED },

                { "FsLogixState", AVDAPPLICATIONSTATUS },
                { "FsLogixHealth", FSLOGIXHEALTH },
                { "FsLogixService", AVDTEAMSWEBSOCKETSERVICESTATUS },
                { "FsLogixDiskCompactionState", AVDAPPLICATIONSTATUS },
                { "FsLogixDiskCompactionCompatibility", FSLOGIXDISKCOMPACTIONCOMPATIBILITY },
                { "FsLogixAppMaskingHealth", FSLOGIXAPPMASKINGHEALTH },
                { "FsLogixOfficeContainer", AVDAPPLICATIONSTATUS },
                { "FsLogixProfileContainer", AVDAPPLICATIONSTATUS },

                //AVD & Horizon Health
                { "AvdMediaOptimizationForTeams", AVDAPPLICATIONSTATUS },
                { "AvdScreenCaptureProtection", AVDSCREENCAPTUREPROTECTION },
                { "AvdDrainMode", AVDDRAINMODE },
                { "AvdRdpShortpathForManagedNetworks", AVDRDPSHORTPATH },
                { "AvdRdpShortpathForPublicNetworks", AVDRDPSHORTPATH },
                { "AVDRdpSessionConnectionType", AVDRDPSESSIONCONNECTIONTYPE },
                { "AVDRdpSessionConnectionTransport", AVDRDMSESSIONCONNECTIONTRANSPORT },
                { "AvdHostPoolPublicNetworkAccess", AVDAPPLICATIONSTATUS },

                { "AzBudgetState", AVDAPPLICATIONSTATUS },

                { "HzDCIsLastCycleFromCache", BINARY_FALSE_TRUE },
                { "XDeskDesktopServiceState", XDESKDESKTOPSERVICESTATE },
                { "Level", EVENTLOGLEVEL },

                { "Status", VHACONFIGURATIONSSTATUS },
                { "OverallStatus", VMWAREVIEWSERVICESTATUS },
                { "ViewBackendStatus", VMWAREVIEWSERVICESTATUS },
                { "ViewEdgeServiceStatus", VMWAREVIEWSERVICESTATUS },
                { "ProtocolStatus", VMWAREVIEWSERVICESTATUS },

                { "CertificateValidityStatus", VMWAREVIEWCERTVALIDITYSTATUS },
                { "QuiesceMode", VIEWQUIESCEMODE },
            };
        }

        /// <summary>
        /// Returns the legend for an exact column name, or null when the name has no entry. For
        /// example, GetNote("AzureProvisioningState") and GetNote("AzureProvState") both return the
        /// AZUREPROVSTATE text, and GetNote("Unlisted") returns null. A null columnName makes the
        /// dictionary lookup throw ArgumentNullException.
        /// </summary>
        public string GetNote(string columnName)
        {
            // The bool result is ignored on purpose. When the key is missing, TryGetValue sets
            // result to the default for string, which is null, and that null is what callers get
            // back.
            _filterTypesDictionary.TryGetValue(columnName, out string result);
            return result;
        }
    }
}
