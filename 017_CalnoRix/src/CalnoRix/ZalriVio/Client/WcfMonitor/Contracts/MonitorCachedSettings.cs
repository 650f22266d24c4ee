/*
 * Data contracts exchanged over WCF: one bundles monitor settings (key chain items, identities,
 * proxy, approval certificate, agent options, installing user, site data), the other holds only an
 * installing user. Every property is a public settable DataMember, so reference-typed ones arrive
 * as null when the sender leaves them unset.
 */
using log4net;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.Common.TriggerInstructions;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class MonitorCachedSettings
    {


        [DataMember]
        public Collection<MonitorKeyChainItem> MonitorKeyChainItems { get; set; }

        [DataMember]
        public Collection<MonitorDomainIdentity> AllIdentities { get; set; }

        [DataMember]
        public ProxySettings ProxySettings { get; set; }

        [DataMember]
        public CertificateInfo ApproveCertificate { get; set; }

        [DataMember]
        public AgentConnectionOptions AgentAdvancedSettings { get; set; }

        [DataMember]
        public string InstallingUser { get; set; }


        /// <summary>
        /// Raw byte array passed through unchanged; the data contract serializer writes it as
        /// base64.
        /// </summary>
        [DataMember]
        public byte[] Mak { get; set; }


        [DataMember]
        public string SiteId { get; set; }

        /// <summary>
        /// use to mark that the configuration performed for deleted site.
        /// </summary>
        [DataMember]
        public bool IsAssociatedWithDeletedSite { get; set; }
    }
    /// <summary>
    /// Separate, smaller contract carrying just the installing user, a field MonitorCachedSettings
    /// also has.
    /// </summary>
    [DataContract]
    public class CompateInstallRequest
    {
        [DataMember]
        public string InstallingUser { get; set; }
    }
}
