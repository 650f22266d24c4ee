using System;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// One desktop or application session, on a machine or on an RDS server; MachineId names the
    /// server when IsRDS is set.
    /// </summary>
    public class Session : Record
    {
        public bool IsRDS { get; set; }
        public string MachineId { get; set; }
        public string MachineGuid { get; set; }
        public string WindowsSessionId { get; set; }
        public string SessionPoolName { get; set; }
        public string SessionPoolDisplayName { get; set; }
        public string DesktopSource { get; set; }
        public string UserId { get; set; }
        public string UserAndDomainName { get; set; }
        public string MachineOrRDSServerDNS { get; set; }
        public string AgentVersion { get; set; }
        public string ClientIP { get; set; }
        public string ClientName { get; set; }
        public string ClientVersion { get; set; }
        public string Type { get; set; }
        public string Protocol { get; set; }
        public string State { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? DisconnectTime { get; set; }
        public long? LastSessionDurationMilliseconds { get; set; }
        public long? IdleDurationTime { get; set; }
        public bool? UnauthenticatedAccessUser { get; set; }
        public string SecurityGatewayName { get; set; }
        public string SecurityGatewayIPAddress { get; set; }
        public string SiteName { get; set; }
        public string PodName { get; set; }
        public string HzGlobalSessionsList { get; set; }
        public string FarmId { get; set; }
        public string FarmName { get; set; }
        public string PoolId { get; set; }
        public string RdsServerId { get; set; }
        public string ApplicationNames { get; set; }
        public string ApplicationsInUseCount { get; set; }
        /// <summary>
        /// Ids of the applications the broker reports in use; ApplicationsInUseGuidsList holds the
        /// ids of those found among the collected applications.
        /// </summary>
        public List<string> ApplicationsInUseIds { get; set; }
        public List<string> ApplicationsInUseGuidsList { get; set; }

        public override RecordType RecordType => RecordType.Session;

        public override void UpdateRecord(Record record)
        {
            if (!(record is Session target))
            {
                return;
            }

            Name = target.Name;
            IsRDS = target.IsRDS;
            MachineId = target.MachineId;
            MachineGuid = target.MachineGuid;
            WindowsSessionId = target.WindowsSessionId;
            SessionPoolName = target.SessionPoolName;
            SessionPoolDisplayName = target.SessionPoolDisplayName;
            DesktopSource = target.DesktopSource;
            UserId = target.UserId;
            UserAndDomainName = target.UserAndDomainName;
            MachineOrRDSServerDNS = target.MachineOrRDSServerDNS;
            AgentVersion = target.AgentVersion;
            ClientIP = target.ClientIP;
            ClientName = target.ClientName;
            ClientVersion = target.ClientVersion;
            Type = target.Type;
            Protocol = target.Protocol;
            State = target.State;
            StartTime = target.StartTime;
            DisconnectTime = target.DisconnectTime;
            LastSessionDurationMilliseconds = target.LastSessionDurationMilliseconds;
            IdleDurationTime = target.IdleDurationTime;
            UnauthenticatedAccessUser = target.UnauthenticatedAccessUser;
            SecurityGatewayName = target.SecurityGatewayName;
            SecurityGatewayIPAddress = target.SecurityGatewayIPAddress;
            SiteName = target.SiteName;
            PodName = target.PodName;
            HzGlobalSessionsList = target.HzGlobalSessionsList;
            FarmId = target.FarmId;
            FarmName = target.FarmName;
            PoolId = target.PoolId;
            RdsServerId = target.RdsServerId;
            ApplicationNames = target.ApplicationNames;
            ApplicationsInUseCount = target.ApplicationsInUseCount;
            ApplicationsInUseIds = target.ApplicationsInUseIds;
            ApplicationsInUseGuidsList = target.ApplicationsInUseGuidsList;
        }
    }
}
