/*
 * Holds the data contracts for gateway network interfaces. UagNicResponse carries the list of
 * NICs, and each UagNicData holds one interface's IPv4 settings under the member names given in
 * DataMember. UagNicRecord wraps one NicData together with its gateway's Id and name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.Horizon.API.Uag.Contracts;

namespace ZalriVio.Horizon.API.Uag
{
    [DataContract]
    public class UagNicData
    {
        [DataMember(Name = "ipv4Address")]
        public string IpV4Address { get; set; }
        [DataMember(Name = "ipv4Netmask")]
        public string IpV4Netmask { get; set; }
        [DataMember(Name = "ipv4DefaultGateway")]
        public string IpV4DefaultGateway { get; set; }
        [DataMember(Name = "nic")]
        public string Nic { get; set; }
        [DataMember(Name = "allocationMode")]
        public string AllocationMode { get; set; }
    }

    public class UagNicRecord : Record
    {
        public override RecordType RecordType => RecordType.UagNic;

        public UagNicData NicData { get; set; }

        public string UagId { get; set; }
        public string UagName { get; set; }

        /// <summary>
        /// Copies every field from another UagNicRecord; any other record type leaves this one
        /// unchanged. NicData is assigned by reference, so both records then share one object.
        /// </summary>
        public override void UpdateRecord(Record record)
        {
            if (!(record is UagNicRecord nicRecord))
                return;

            Id = nicRecord.Id;
            Name = nicRecord.Name;
            NicData = nicRecord.NicData;
            UagId = nicRecord.UagId;
            UagName = nicRecord.UagName;
        }
    }

    [DataContract]
    public class UagNicResponse
    {
        [DataMember(Name = "nicSettingsList")]
        public IReadOnlyCollection<UagNicData> NicSettingsList { get; set; }
    }
}
