/*
 * Holds one broker controller's health snapshot: identity, OS, licensing state, and the status of
 * each site service and database. The constructor sets all thirteen ServiceStatus properties to
 * Unknown, so a check that never runs reports Unknown instead of the enum's zero value. The
 * enum-typed properties outside that group are not set and start at their zero members. FetchKey
 * supplies the key that IKeyedDef consumers use, taken from UUid.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation.Runspaces;
using CommonLibrary.CommonClass;

namespace XenDesktopAccessor.DataUnits
{
    public class BrokerHealthInfo : IKeyedDef
    {
        public BrokerHealthInfo()
        {
            BrokerServiceStatus                     = ServiceStatus.Unknown;
            CentralConfigServiceStatus              = ServiceStatus.Unknown;
            ADIdentityServiceStatus                 = ServiceStatus.Unknown;
            DelegatedAdminServiceStatus             = ServiceStatus.Unknown;
            HostingUnitServiceStatus                = ServiceStatus.Unknown;
            ConfigurationLoggingServiceStatus       = ServiceStatus.Unknown;
            MachineCreationServicesStatus           = ServiceStatus.Unknown;
            MonitorServiceStatus                    = ServiceStatus.Unknown;
            SiteDatabaseState                       = ServiceStatus.Unknown;
            MonitorDatabaseState                    = ServiceStatus.Unknown;
            ConfigurationLoggingDatabaseState       = ServiceStatus.Unknown;
            ServerAvailability                      = ServiceStatus.Unknown;
            HypervisorAvailable                     = ServiceStatus.Unknown;
        }


        public string DNSName { get; set; }

        /// <summary>
        /// Not set by the constructor, so it reads as Off (0) until assigned.
        /// </summary>
        public ControllerState State { get; set; }

        public string OSVersion { get; set; }

        public int DesktopsRegistered { get; set; }

        /// <summary>
        /// Starts as NotActive (0), the enum's zero member.
        /// </summary>
        public LicensingGraceState LicensingGraceState { get; set; }

        public DateTime? LastStartTime { get; set; }

        public DateTime? LastActivityTime { get; set; }

        public string Name { get; set; }

        public Guid UUid { get; set; }

        /// <summary>
        /// Starts as ServerOK (0) until a reader assigns it.
        /// </summary>
        public LicensingServerEvent LastLicensingServerEvent { get; set; }

        public string LastLicensingServerEventDetails { get; set; }

        /// <summary>
        /// Unlike LastStartTime, this is not nullable, so an unset value is DateTime.MinValue and
        /// not null.
        /// </summary>
        public DateTime LastLicensingServerEventTime { get; set; }

        /// <summary>
        /// Held as free text, not as LicensingGracePeriodReason values.
        /// </summary>
        public string LicensingGracePeriodReasons { get; set; }

        public string LicensingGracePeriodTimesRemaining { get; set; }

        public LicensingServerState LicensingServerState { get; set; }

        public string OSType { get; set; }

        public ServiceStatus BrokerServiceStatus { get; set; }

        
        public ServiceStatus CentralConfigServiceStatus { get; set; }

        
        public ServiceStatus ADIdentityServiceStatus { get; set; }

        
        public ServiceStatus DelegatedAdminServiceStatus { get; set; }

        
        public ServiceStatus HostingUnitServiceStatus { get; set; }

        
        public ServiceStatus ConfigurationLoggingServiceStatus { get; set; }

        
        public ServiceStatus MachineCreationServicesStatus { get; set; }

        
        public ServiceStatus MonitorServiceStatus { get; set; }

        
        public ServiceStatus SiteDatabaseState { get; set; }

        
        public ServiceStatus MonitorDatabaseState { get; set; }

        
        public ServiceStatus ConfigurationLoggingDatabaseState { get; set; }

        
        public ServiceStatus ServerAvailability { get; set; }

        
        public ServiceStatus HypervisorAvailable { get; set; }
        /// <summary>
        /// Null until assigned, because the constructor does not create the set. Adding the same
        /// name twice keeps one entry.
        /// </summary>
        public HashSet<string> RegHypervisors { get; set; }

        
        public string HypervisorsFailed { get; set; }

        
        public string HypervisorsOK { get; set; }

        public bool BrokerHealty { get; set; }

        /// <summary>
        /// Returns UUid in the default Guid format, 32 hex digits with hyphens, 36 characters in
        /// all. Two records with the same UUid give the same key.
        /// </summary>
        public string FetchKey()
        {
            return UUid.ToString();
        }

    }
}
