/*
 * Defines DataContract classes that carry settings and results: audit details, cloud connection
 * and proxy settings, monitor and organization creation with certificates, and a success-or-error
 * result, plus a marker attribute. DataContractSerializer writes only the members marked
 * DataMember, by property name. CertificateSpecs and ProxySpecs nest inside the larger specs.
 * CreateNewOrganizationSpecs extends AddMonitorSpecs, so it carries every monitor field as well as
 * its own.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [DataContract]
    public class AuditDetailsSpecs
    {
        [DataMember]
        public string OldVersion { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Typed by the nested enum, so code outside this class names it
        /// AuditDetailsSpecs.ActivityType.
        /// </summary>
        [DataMember]
        public ActivityType Activity { get; set; }
        /// <summary>
        /// The Description texts give readable labels such as "Install Agent" to code that reads
        /// them by reflection; they do not change how the members serialize.
        /// </summary>
        public enum ActivityType
        {
            [System.ComponentModel.Description("Install Monitor")]
            InstallMonitor,
            [System.ComponentModel.Description("Upgrade Monitor")]
            UpgradeMonitor,
            [System.ComponentModel.Description("Install Agent")]
            InstallAgent,
            [System.ComponentModel.Description("Upgrade Agent")]
            UpgradeAgent
        }
    }

    [DataContract]
    public class CloudConnectionSpecs
    {
        [DataMember]
        public string PrimaryDomainDNS { get; set; }

        [DataMember]
        public string PrimaryDomainUser { get; set; }

        [DataMember]
        public string PrimaryDomainPassword { get; set; }

        [DataMember]
        public bool ShareADCredsWithUser { get; set; }

        [DataMember]
        public ProxySpecs Proxy { get; set; }
    }

    [DataContract]
    public class CreateNewOrganizationSpecs : AddMonitorSpecs
    {
        [DataMember]
        public string SourceOrg { get; set; }

        [DataMember]
        public string TargetOrgName { get; set; }

        [DataMember]
        public CertificateSpecs SourceOrgCertificate { get; set; }

        [DataMember]
        public CertificateSpecs TargetOrgCertificate { get; set; }

        /// <summary>
        /// Hides the inherited AdminUserOrGroup rather than overriding it, so the two properties
        /// hold separate values. Code holding the object as AddMonitorSpecs sees the base property,
        /// and code holding it as CreateNewOrganizationSpecs sees this one.
        /// </summary>
        [DataMember]
        public string AdminUserOrGroup { get; set; }
    }

    [DataContract]
    public class AddMonitorSpecs
    {
        [DataMember]
        public string SiteName { get; set; }

        [DataMember]
        public string Template { get; set; }

        [DataMember]
        public string PublicDNSName { get; set; }

        [DataMember]
        public string InternalDNSName { get; set; }

        [DataMember]
        public string Provider { get; set; }

        [DataMember]
        public string UserInfraGuid { get; set; }

        [DataMember]
        public string AdminUserOrGroup { get; set; }

        [DataMember]
        public string UserNames { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    [DataContract]
    public class CertificateSpecs
    {
        [DataMember]
        public string Thumbprint { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string Password { get; set; }
    }

    [DataContract]
    public class ProxySpecs
    {
        [DataMember]
        public bool IsSystem { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public int Port { get; set; }

        [DataMember]
        public string Auth { get; set; }

        [DataMember]
        public string User { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Domain { get; set; }
    }

    [DataContract]
    public class InstallResult
    {
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string Error { get; set; }
    }

    /// <summary>
    /// A marker attribute with no data; with no AttributeUsage declared, it may be placed on any
    /// kind of target.
    /// </summary>
    public class SensitiveMethodAttribute : Attribute
    {
        public SensitiveMethodAttribute() : base() { }
    }
}
