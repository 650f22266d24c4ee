/*
 * Holds the data gathered for one session as a HorizonRecord subclass: identity and placement
 * (machine, pool, farm, pod, site), user and client details, state and timing, and a set of
 * nullable traffic and quality counters. HorizonType returns Session for every instance.
 * UpdateRecord refreshes an existing instance in place by copying each value from another
 * HorizonSession, so any code still holding a reference to this object sees the new data.
 */
namespace HorizonCommon.HorizonObjects
{
    /// <summary>
    /// Inherits Name from HorizonRecord and overrides the HorizonType and UpdateRecord members it
    /// declares.
    /// </summary>
    public class HorizonSession : HorizonRecord
    {
        public string MachineId { get; set; }

        public string SessionPoolName { get; set; }

        public string SessionPoolDisplayName { get; set; }

        /// <summary>
        /// A plain bool, so an unset value reads as false; unlike UnauthenticatedAccessUser, it
        /// cannot record "unknown".
        /// </summary>
        public bool IsRDS { get; set; }

        public string UserAndDomainName { get; set; }

        public string MachineOrRDSServerDNS { get; set; }

        public string AgentVersion { get; set; }

        public string DesktopSource { get; set; }

        public string ClientIP { get; set; }

        public string ClientName { get; set; }

        public string ClientVersion { get; set; }

        public string Type { get; set; }

        public string Protocol { get; set; }

        public string State { get; set; }

        /// <summary>
        /// Null when no time was supplied; neither timestamp has a time zone or Kind enforced on
        /// it.
        /// </summary>
        public System.DateTime? StartTime { get; set; }

        public System.DateTime? DisconnectTime { get; set; }

        /// <summary>
        /// Only the names carry units (milliseconds here, seconds for durationSeconds, none for
        /// IdleDurationTime), and nothing in this class converts or checks them.
        /// </summary>
        public long? LastSessionDurationMilliseconds { get; set; }

        public long? IdleDurationTime { get; set; }

        public bool? UnauthenticatedAccessUser { get; set; }

        public string SecurityGatewayName { get; set; }

        public string SecurityGatewayIPAddress { get; set; }

        public string EntitlementName { get; set; }

        public string SiteName { get; set; }

        public string PodName { get; set; }

        /// <summary>
        /// Each long? counter from here through pcoipTxPacketsLost stays null when no value was
        /// provided, which keeps "absent" distinct from a real reading of 0.
        /// </summary>
        public long? estimatedThroughput { get; set; }

        public long? estimatedFPS { get; set; }

        public long? estimatedRTT { get; set; }

        public long? roundTripTime { get; set; }

        public long? packetLossUplink { get; set; }

        public long? sessionBytesTransmitted { get; set; }

        public long? framesPerSecond { get; set; }

        public long? blastImagingBytesReceived { get; set; }

        public long? blastImagingBytesTransmitted { get; set; }

        public long? blastAudioBytesReceived { get; set; }

        public long? blastAudioBytesTransmitted { get; set; }

        public long? blastCDRBytesReceived { get; set; }

        public long? blastCDRBytesTransmitted { get; set; }

        public long? durationSeconds { get; set; }

        public long? pcoipBytesReceived { get; set; }

        public long? pcoipBytesSent { get; set; }

        public long? pcoipPacketsReceived { get; set; }

        public long? pcoipPacketsSent { get; set; }

        public long? pcoipRxPacketsLost { get; set; }

        public long? pcoipTxPacketsLost { get; set; }

        /// <summary>
        /// Kept as a single string; this class does not split or parse it.
        /// </summary>
        public string HzGlobalSessionsList { get; set; }

        public string WindowsSessionId { get; set; }

        public string MachineGuid { get; set; }

        public string FarmName { get; set; }

        public string FarmId { get; set; }

        public string PoolId { get; set; }

        public string RdsServerId { get; set; }

        public string ApplicationNames { get; set; }

        public string ApplicationsInUseGuids { get; set; }

        /// <summary>
        /// A count held as a string, so no parsing or numeric range check happens here.
        /// </summary>
        public string ApplicationsInUseCount { get; set; }

        /// <summary>
        /// A fixed value, so every instance reports Session whatever its contents.
        /// </summary>
        public override HorizonType HorizonType => HorizonType.Session;

        /// <summary>
        /// Overwrites this object's values with those of record rather than merging them, so a null
        /// in record clears a value that was set here.
        /// </summary>
        public override void UpdateRecord(HorizonRecord record)
        {
            // The pattern match guards the cast: a null record, or a record of another
            // HorizonRecord type, makes the call a silent no-op that leaves this object unchanged.
            if (!(record is HorizonSession recordAsSessioin))
                return;
            // Name is the only inherited member assigned here, so any other base-class state keeps
            // its current value.
            Name = recordAsSessioin.Name;
            // Every property declared in this class is copied, and the order does not matter
            // because each assignment is independent; a property added to the class must also be
            // added here, or updates will leave it stale.
            MachineId = recordAsSessioin.MachineId;
            MachineGuid = recordAsSessioin.MachineGuid;
            SessionPoolName = recordAsSessioin.SessionPoolName;
            SessionPoolDisplayName = recordAsSessioin.SessionPoolDisplayName;
            IsRDS = recordAsSessioin.IsRDS;
            UserAndDomainName = recordAsSessioin.UserAndDomainName;
            MachineOrRDSServerDNS = recordAsSessioin.MachineOrRDSServerDNS;
            AgentVersion = recordAsSessioin.AgentVersion;
            DesktopSource = recordAsSessioin.DesktopSource;
            ClientIP = recordAsSessioin.ClientIP;
            ClientName = recordAsSessioin.ClientName;
            ClientVersion = recordAsSessioin.ClientVersion;
            Type = recordAsSessioin.Type;
            Protocol = recordAsSessioin.Protocol;
            State = recordAsSessioin.State;
            StartTime = recordAsSessioin.StartTime;
            DisconnectTime = recordAsSessioin.DisconnectTime;
            LastSessionDurationMilliseconds = recordAsSessioin.LastSessionDurationMilliseconds;
            IdleDurationTime = recordAsSessioin.IdleDurationTime;
            UnauthenticatedAccessUser = recordAsSessioin.UnauthenticatedAccessUser;
            SecurityGatewayIPAddress = recordAsSessioin.SecurityGatewayIPAddress;
            SecurityGatewayName = recordAsSessioin.SecurityGatewayName;
            EntitlementName = recordAsSessioin.EntitlementName;
            SiteName = recordAsSessioin.SiteName;
            PodName = recordAsSessioin.PodName;
            estimatedThroughput = recordAsSessioin.estimatedThroughput;
            estimatedFPS = recordAsSessioin.estimatedFPS;
            estimatedRTT = recordAsSessioin.estimatedRTT;
            roundTripTime = recordAsSessioin.roundTripTime;
            packetLossUplink = recordAsSessioin.packetLossUplink;
            sessionBytesTransmitted = recordAsSessioin.sessionBytesTransmitted;
            framesPerSecond = recordAsSessioin.framesPerSecond;
            blastImagingBytesReceived = recordAsSessioin.blastImagingBytesReceived;
            blastImagingBytesTransmitted = recordAsSessioin.blastImagingBytesTransmitted;
            blastAudioBytesReceived = recordAsSessioin.blastAudioBytesReceived;
            blastAudioBytesTransmitted = recordAsSessioin.blastAudioBytesTransmitted;
            blastCDRBytesReceived = recordAsSessioin.blastCDRBytesReceived;
            blastCDRBytesTransmitted = recordAsSessioin.blastCDRBytesTransmitted;
            durationSeconds = recordAsSessioin.durationSeconds;
            pcoipBytesReceived = recordAsSessioin.pcoipBytesReceived;
            pcoipBytesSent = recordAsSessioin.pcoipBytesSent;
            pcoipPacketsReceived = recordAsSessioin.pcoipPacketsReceived;
            pcoipPacketsSent = recordAsSessioin.pcoipPacketsSent;
            pcoipRxPacketsLost = recordAsSessioin.pcoipRxPacketsLost;
            pcoipTxPacketsLost = recordAsSessioin.pcoipTxPacketsLost;
            HzGlobalSessionsList = recordAsSessioin.HzGlobalSessionsList;
            WindowsSessionId = recordAsSessioin.WindowsSessionId;
            FarmName = recordAsSessioin.FarmName;
            FarmId = recordAsSessioin.FarmId;
            PoolId = recordAsSessioin.PoolId;
            RdsServerId = recordAsSessioin.RdsServerId;
            ApplicationNames = recordAsSessioin.ApplicationNames;
            ApplicationsInUseCount = recordAsSessioin.ApplicationsInUseCount;
            ApplicationsInUseGuids = recordAsSessioin.ApplicationsInUseGuids;
        }
    }
}
