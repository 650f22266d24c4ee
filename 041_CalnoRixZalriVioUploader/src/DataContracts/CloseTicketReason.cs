/*
 * Data-contract enum with two serializable outcomes, Success and Fail, for WCF messages.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public enum CloseTicketReason
    {
        [EnumMember]
        Success,
        [EnumMember]
        Fail
    }
}
