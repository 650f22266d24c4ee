/*
 * Hypervisor folder kinds by data contract; plain EnumMember attributes make each member's name
 * its wire text, so a rename changes what is written and read. Values run from None 0 to Host 12.
 */
using System.Runtime.Serialization;


namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum HFolderType //original vsphere names are required in order to be deserealized properly
    {
        [EnumMember]
        None,
        [EnumMember]
        Container,
        [EnumMember]
        Cluster,
        [EnumMember]
        Datacenter,
        [EnumMember]
        Hypervisor,
        [EnumMember]
        vSAN,
        [EnumMember]
        PhysicalGPUs,
        [EnumMember]
        VirtualGPUs,
        [EnumMember]
        Folder,
        [EnumMember]
        HypervisorConnection,
        [EnumMember]
        Root,
        [EnumMember]
        DatastoreRoot,
        [EnumMember]
        Host
    }
}
