/*
 * Virtual desktop folder kinds serialized by data contract with explicit values 0 to 20; plain
 * EnumMember attributes make each name the wire text. BrokerContainer is 0, so a default value
 * reads as BrokerContainer rather than as an empty kind.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{

    [DataContract]
    public enum XDFolderTypes
    {
        [EnumMember]
        BrokerContainer = 0,
        [EnumMember]
        Container = 1,
        [EnumMember]
        DeliveryGroup = 2,
        [EnumMember]
        DeliveryGroupContainer = 3,
        [EnumMember]
        Site = 4,
        [EnumMember]
        Pod = 5,
        [EnumMember]
        ConnectionServerContainer = 6,
        [EnumMember]
        DesktopPool = 7,
        [EnumMember]
        DesktopPoolContainer = 8,
        [EnumMember]
        Farm = 9,
        [EnumMember]
        FarmContainer = 10,
        [EnumMember]
        RdsDesktopPool = 11,
        [EnumMember]
        DeliveryGroupFolder = 12,
        [EnumMember]
        UagContainer = 13,
        // The folder types that the folder preset definitions name.
        [EnumMember]
        XDBroker = 14,
        [EnumMember]
        XDDeliveryGroup = 15,
        [EnumMember]
        XDPublishedApplicationFolder = 16,
        /// <summary>
        /// A new member must take 21 or above, since reusing a number here would make it an alias
        /// of an existing kind.
        /// </summary>
        [EnumMember]
        HorizonConnectionServer = 17,
        [EnumMember]
        HorizonMachine = 18,
        [EnumMember]
        HorizonPod = 19,
        [EnumMember]
        HorizonPool = 20,
    }
}
