using CalnoRix.ZalriVio.AgentsManagement;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// The monitor's private settings as they travel between console and monitor: the domain
    /// identities, key chain items, SMTP servers, automatic exports, the scheduled export and the
    /// agents' connection options.
    /// </summary>
    [DataContract]
    public class PrivateConfigurationSettings
    {
        [DataMember]
        public Collection<MonitorDomainIdentity> AllIdentities { get; set; }

        [DataMember]
        public Collection<MonitorKeyChainItem> MonitorKeyChainItems { get; set; }

        [DataMember]
        public Collection<LocalSMTPServerSettings> SMTPServerSettingsCollection { get; set; }

        [DataMember]
        public bool SMTPOn { get; set; }

        [DataMember]
        public ExportConfigCollectionSerialized ExportConfigCollection { get; set; }

        [DataMember]
        public MonitorScheduleExportParams ScheduleExportParams { get; set; }

        [DataMember]
        public AgentConnectionOptions AgentAdvancedSettings { get; set; }
    }
}
