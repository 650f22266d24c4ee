/*
 * Holds one appliance's monitoring snapshot: traffic and CPU/memory usage, load balancer and
 * gateway up/down counts, certificate and license countdowns, and high-availability state, along
 * with its load balancers, HDX sessions, gateways and NICs. The constructor starts the four
 * collections empty, and `UpdateRecord` overwrites this instance in place from a newer record of
 * the same kind. `NetScalerType` lets code that holds only a `NetScalerRecord` tell that it is an
 * appliance.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace NetScaler
{
    /// <summary>
    /// An appliance record; its scalar metrics are mostly nullable, so any of them can stay null
    /// when no value has been set.
    /// </summary>
    public class NetScalerAppliance : NetScalerRecord
    {
        /// <summary>
        /// Starts as an empty list from the constructor; `UpdateRecord` replaces it with the other
        /// record's list instance rather than merging entries.
        /// </summary>
        public List<LoadBalancer> LoadBalancers { get; set; }
        public List<HDXSession> HDXSessions { get; set; }
        public List<Gateway> Gateways { get; set; }
        public List<NIC> NICs { get; set; }
        public string TimeZone { get; set; }
        public string ManagementIP { get; set; }
        public double? PacketCPU { get; set; } 
        public double? MemoryUsedPercentage { get; set; }         
        public double? ManagementCPU { get; set; }
        public long? BytesIn { get; set; }
        public long? BytesOut { get; set; }
        /// <summary>
        /// Non-nullable `DateTime` properties read as `DateTime.MinValue` until they are assigned.
        /// </summary>
        public DateTime LastConfigDate { get; set; }
        public DateTime LastSaveDate { get; set; }
        public string Version { get; set; }
        public DateTime StartTime { get; set; }
        public int? DaysSinceLastSave { get; set; }
        public int? TotalLBs { get; set; }
        public int? LBUp { get; set; }
        public int? LBDown { get; set; }
        /// <summary>
        /// Whole-number percentage kept separately from `LBUp` and `TotalLBs`; this class does not
        /// compute it from them.
        /// </summary>
        public int? PercentageOfLBsUp { get; set; }
        public int? TotalGWs { get; set; }
        public int? GWUp { get; set; }
        public int? GWDown { get; set; }
        public int? PercentageOfGwsUp { get; set; }
        public int? HDXSessionsNumber { get; set; }
        public long? LBConnections { get; set; }
        public long? SSLUsers { get; set; }
        public bool? SavedConfig { get; set; }
        public int? DaysUntilNextCertificateExpiration { get; set; }
        public DateTime LicenseExpirationDate { get; set; }
        public int? DaysUntilNextLicenseExpiration { get; set; }
        public string HostId { get; set; }
        public long? HAHeartbeatsRecieveRate { get; set; }
        public long? HAHeartbeatsSendRate { get; set; }
        public string HACurrentNodeState { get; set; }
        public long? HASyncFailure { get; set; }
        public string HASystemState { get; set; }
        public string HASync { get; set; }
        public string HAPropagation { get; set; }
        
        /// <summary>
        /// Creates the four collections so a freshly built appliance can be enumerated without null
        /// checks.
        /// </summary>
        public NetScalerAppliance()
        {
            LoadBalancers = new List<LoadBalancer>();
            HDXSessions = new List<HDXSession>();
            Gateways = new List<Gateway>();
            NICs = new List<NIC>();
        }

        /// <summary>
        /// Fixed value, so every instance reports itself as `NetScalerApp` regardless of its
        /// contents.
        /// </summary>
        public override NetScalerType NetScalerType
        {
            get { return NetScalerType.NetScalerApp; }
        }

        /// <summary>
        /// Updates specified NetScaler record with another, the same NetScaler record.
        /// </summary>
        /// <param name="record">NetScaler record that has updated values.</param>
        public override void UpdateRecord(NetScalerRecord record)
        {            
            // `as` yields null for any record that is not an appliance, so such a call returns
            // without changing anything.
            NetScalerAppliance newNsRecord = record as NetScalerAppliance;
            if (newNsRecord == null)
                return;
            // The lists are assigned by reference, so afterwards this record and the source share
            // the same list objects, and changes made through either are seen by both.
            LoadBalancers = newNsRecord.LoadBalancers;
            HDXSessions = newNsRecord.HDXSessions;
            Gateways = newNsRecord.Gateways;
            NICs = newNsRecord.NICs;
            ManagementIP = newNsRecord.ManagementIP;
            HostId = newNsRecord.HostId;
            LastConfigDate = newNsRecord.LastConfigDate;
            LastSaveDate = newNsRecord.LastSaveDate;
            SavedConfig = newNsRecord.SavedConfig;
            Version = newNsRecord.Version;
            StartTime = newNsRecord.StartTime;
            LicenseExpirationDate = newNsRecord.LicenseExpirationDate;
            PacketCPU = newNsRecord.PacketCPU;
            MemoryUsedPercentage = newNsRecord.MemoryUsedPercentage;
            ManagementCPU = newNsRecord.ManagementCPU;
            BytesIn = newNsRecord.BytesIn;
            BytesOut = newNsRecord.BytesOut;
            DaysSinceLastSave = newNsRecord.DaysSinceLastSave;
            TotalLBs = newNsRecord.TotalLBs;
            LBUp = newNsRecord.LBUp;
            LBDown = newNsRecord.LBDown;
            PercentageOfLBsUp = newNsRecord.PercentageOfLBsUp;
            TotalGWs = newNsRecord.TotalGWs;
            GWUp = newNsRecord.GWUp;
            GWDown = newNsRecord.GWDown;
            PercentageOfGwsUp = newNsRecord.PercentageOfGwsUp;
            HDXSessionsNumber = newNsRecord.HDXSessionsNumber;
            LBConnections = newNsRecord.LBConnections;
            SSLUsers = newNsRecord.SSLUsers;
            DaysUntilNextCertificateExpiration = newNsRecord.DaysUntilNextCertificateExpiration;
            DaysUntilNextLicenseExpiration = newNsRecord.DaysUntilNextLicenseExpiration;
            HACurrentNodeState = newNsRecord.HACurrentNodeState;
            HASyncFailure = newNsRecord.HASyncFailure;
            HASystemState = newNsRecord.HASystemState;
            HASync = newNsRecord.HASync;
            HAPropagation = newNsRecord.HAPropagation;
            TimeZone = newNsRecord.TimeZone;
        }        
    }
}
