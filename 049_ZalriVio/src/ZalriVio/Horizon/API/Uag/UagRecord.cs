/*
 * Collects one gateway's address, monitoring data, stats, system configuration, admin users and
 * edge service settings in a single record. UpdateRecord overwrites all of these, plus Id and
 * Name, from another UagRecord and ignores other record types. Every value is assigned by
 * reference, so after an update both records share the same collections and response objects.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Uag.Contracts;

namespace ZalriVio.Horizon.API.Uag
{
    public class UagRecord : Record
    {
        public override RecordType RecordType => RecordType.Uag;
        
        public string Address{ get; set; }

        public MonitorGatewayData MonitorGatewayData { get; set; }

        public UagStatsResponse Stats { get; set; }
        public SystemConfigResponse SystemConfig { get; set; }
        
        public IReadOnlyCollection<AdminUserInfo> AdminUsers { get; set; }
        public IReadOnlyCollection<EdgeServiceSettings> EdgeServiceSettings { get; set; }

        public override void UpdateRecord(Record record)
        {
            if (!(record is UagRecord uagRecord))
                return;

            Id = uagRecord.Id;
            Name = uagRecord.Name;
            Address = uagRecord.Address;
            MonitorGatewayData = uagRecord.MonitorGatewayData;
            Stats = uagRecord.Stats;
            SystemConfig = uagRecord.SystemConfig;
            AdminUsers = uagRecord.AdminUsers;
            EdgeServiceSettings = uagRecord.EdgeServiceSettings;
        }
    }
}
