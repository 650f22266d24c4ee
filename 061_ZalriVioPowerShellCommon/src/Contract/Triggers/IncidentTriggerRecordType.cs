/*
 * Lists the kinds of record an incident trigger works with, from Folder and Machine through load
 * balancer, Avd, event and GPU kinds, as a data contract enum. Every member carries EnumMember, so
 * the data contract serializer writes each one by its name. The numbers follow declaration order,
 * from Folder 0 to VGpu 29.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum IncidentTriggerRecordType
    {
        /// <summary>
        /// Folder is 0, so an unset field of this type reads as Folder.
        /// </summary>
        [EnumMember]
        Folder,

        [EnumMember]
        Machine,

        [EnumMember]
        Session,

        [EnumMember]
        Process,

        [EnumMember]
        Service,

        [EnumMember]
        Account,

        [EnumMember]
        Application,

        [EnumMember]
        Host,

        [EnumMember]
        Datastore,

        [EnumMember]
        DatastoreOnHost,

        [EnumMember]
        VirtualDisk,

        [EnumMember]
        LogicalDisk,

        [EnumMember]
        FsLogixDisk,

        [EnumMember]
        NetScaler,

        [EnumMember]
        LoadBalancer,

        [EnumMember]
        LbServiceGroup,

        [EnumMember]
        LbService,

        [EnumMember]
        Gateway,

        [EnumMember]
        Nic,

        [EnumMember]
        Sta,

        [EnumMember]
        CitrixLicensing,

        [EnumMember]
        AvdHostPool,

        [EnumMember]
        AvdWorkspace,

        [EnumMember]
        AvdApplicationGroup,

        [EnumMember]
        Events,

        [EnumMember]
        RegistrationFailureEvent,

        [EnumMember]
        RegistrationFailureIncident,

        [EnumMember]
        Uag,

        [EnumMember]
        Gpu,

        /// <summary>
        /// Add new kinds after VGpu, because inserting one earlier shifts the implicit number of
        /// every member after it.
        /// </summary>
        [EnumMember]
        VGpu,
    }
}
