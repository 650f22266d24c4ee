/*
 * Holds one computer's settings as plain public properties with no logic or validation. Each
 * property keeps its type default (null strings, zero numbers, false) until it is assigned.
 */
namespace CalnoRix.Configuration.Models
{
    public class ComputerForImport
    {
        /// <summary>
        /// The empty parameterless constructor lets callers build the object with an initializer or
        /// let a serializer create it.
        /// </summary>
        public ComputerForImport()
        {

        }

        public string Fqdn { get; set; }
        public bool InstallMode { get; set; }
        public int Port { get; set; } 
        public string NetBios { get; set; } 
        public string DomainDnsName { get; set; }
        /// <summary>
        /// DeploymentStatus is an int here but a ushort on ComputerModelContract, so copying it
        /// across needs an explicit cast.
        /// </summary>
        public int DeploymentStatus { get; set; } 
        public int FrameworkVersion { get; set; } 
        public short FrameworkVersionSP { get; set; } 
        public int FrameworkReleaseNumber { get; set; }
        public string UserName { get; set; } 
        public string KeyChainItemKey { get; set; }
        public int ComputerType { get; set; }
        public string ExtensionGuid { get; set; } 
        public int Id { get; set; }
        public string ParentGuid { get; set; } 
        public string Name { get; set; } 
        public string Description { get; set; } 
        public string ObjectGuid { get; set; } 
        public int ExcludeFromMonitor { get; set; } 
        public string SiteId { get; set; } 
        public int Weight { get; set; } 
        public double PreferredWeight { get; set; } 
    }
}
