/*
 * Holds one machine's fields as reported through the Horizon API and refreshes them in place from
 * another record. UpdateRecord copies every public field, plus the base Name and Id, from another
 * Computer onto this instance. It leaves the internal VirtualCenterId and BaseVmId untouched.
 * Static helpers sort a machine state string into available, in use, problematic or preparing. The
 * first two of these ignore case, while the last two use exact-case hash set lookups.
 */
using System;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API
{
    public class Computer : Record
    {
        /// <summary>
        /// The parameterless constructor leaves every property at its default, so callers fill the
        /// object through setters or object initializers.
        /// </summary>
        public Computer()
        {
        }

        public string FQDN { get; set; }

        public string AssignedUser { get; set; }

        public string PoolName { get; set; }

        public string PoolDisplayName { get; set; }

        public string SiteName { get; set; }

        public string PodName { get; set; }

        public string PoolNameForFolderPath { get; set; }

        public string SessionId { get; set; }

        public string BasicState { get; set; }

        public string ManagedMachineType { get; set; }

        public string GuestOperatingSystem { get; set; }

        public string RemoteExperienceAgentVersion { get; set; }

        public string Path { get; set; }

        public string vGPUType { get; set; }

        public bool InUseByLocalDesktop { get; set; }

        public bool InUseByNonLocalDesktop { get; set; }

        /// <summary>
        /// Null here means no creation time was supplied, which stays distinct from DateTime's
        /// default value.
        /// </summary>
        public DateTime? CreateTime { get; set; }

        public string CloningErrorMessage { get; set; }

        public DateTime? CloningErrorTime { get; set; }

        public bool MaintenanceMode { get; set; }

        public string VirtualCenter { get; set; }

        public string HostName { get; set; }

        public DateTime? LastMaintenanceTime { get; set; }

        /// <summary>
        /// Null means no memory figure was supplied, so zero is never used to stand for a missing
        /// value.
        /// </summary>
        public int? Memory { get; set; }

        public string PowerState { get; set; }

        public string Source { get; set; }

        public string MachineGuid { get; set; }

        public string FarmId { get; set; }

        public long UserSessions { get; set; }

        public string State { get; set; }

        public string ServerLoadPreference { get; set; }

        public int ServerLoadIndex { get; set; }

        public string GuestName { get; set; }

        public bool RdsServerEnabled { get; set; }

        /// <summary>
        /// The session limit is kept as text rather than a number, so callers must parse it before
        /// comparing it with UserSessions.
        /// </summary>
        public string MaxSessionsConfigured { get; set; }

        public string FarmName { get; set; }

        public bool IsRdsServer { get; set; }

        public string AgentVersion { get; set; }

        public string OperatingSystem { get; set; }

        public string PoolId { get; set; }

        public string PrimaryConnectionServer { get; set; }

        public string MissingApplications { get; set; }

        public string MissingApplicationIds { get; set; }

        public string RdsServerHealth { get; set; }

        /// <summary>
        /// Every Computer reports the same fixed tag, regardless of its field values.
        /// </summary>
        public override RecordType RecordType => RecordType.Computer;

        /// <summary>
        /// UpdateRecord never copies VirtualCenterId or BaseVmId, so both keep their earlier values
        /// when a record is refreshed.
        /// </summary>
        internal string VirtualCenterId { get; set; }

        internal string BaseVmId { get; set; }

        /// <summary>
        /// Overwrites this instance's public fields, including the base Name and Id, with the other
        /// record's values, so the refreshed object can take on a new identity.
        /// </summary>
        public override void UpdateRecord(Record record)
        {
            // The type pattern is false for null and for any other Record subtype, so such input
            // returns quietly and changes nothing.
            if (!(record is Computer newRecord))
                return;

            MachineGuid = newRecord.MachineGuid;
            FQDN = newRecord.FQDN;
            AssignedUser = newRecord.AssignedUser;
            PoolName = newRecord.PoolName;
            PoolDisplayName = newRecord.PoolDisplayName;
            SiteName = newRecord.SiteName;
            PodName = newRecord.PodName;
            PoolNameForFolderPath = newRecord.PoolNameForFolderPath;
            SessionId = newRecord.SessionId;
            BasicState = newRecord.BasicState;
            ManagedMachineType = newRecord.ManagedMachineType;
            GuestOperatingSystem = newRecord.GuestOperatingSystem;
            RemoteExperienceAgentVersion = newRecord.RemoteExperienceAgentVersion;
            Path = newRecord.Path;
            vGPUType = newRecord.vGPUType;
            InUseByLocalDesktop = newRecord.InUseByLocalDesktop;
            InUseByNonLocalDesktop = newRecord.InUseByNonLocalDesktop;
            CreateTime = newRecord.CreateTime;
            CloningErrorMessage = newRecord.CloningErrorMessage;
            CloningErrorTime = newRecord.CloningErrorTime;
            MaintenanceMode = newRecord.MaintenanceMode;
            VirtualCenter = newRecord.VirtualCenter;
            HostName = newRecord.HostName;
            Memory = newRecord.Memory;
            PowerState = newRecord.PowerState;
            Source = newRecord.Source;
            Name = newRecord.Name;
            Id = newRecord.Id;
            FarmId = newRecord.FarmId;
            UserSessions = newRecord.UserSessions;
            State = newRecord.State;
            ServerLoadPreference = newRecord.ServerLoadPreference;
            ServerLoadIndex = newRecord.ServerLoadIndex;
            GuestName = newRecord.GuestName;
            RdsServerEnabled = newRecord.RdsServerEnabled;
            MaxSessionsConfigured = newRecord.MaxSessionsConfigured;
            FarmName = newRecord.FarmName;
            IsRdsServer = newRecord.IsRdsServer;
            AgentVersion = newRecord.AgentVersion;
            OperatingSystem = newRecord.OperatingSystem;
            PoolId = newRecord.PoolId;
            PrimaryConnectionServer = newRecord.PrimaryConnectionServer;
            MissingApplications = newRecord.MissingApplications;
            MissingApplicationIds = newRecord.MissingApplicationIds;
            RdsServerHealth = newRecord.RdsServerHealth;
            LastMaintenanceTime = newRecord.LastMaintenanceTime;
        }

        /// <summary>
        /// The comparison ignores case, so "available" and "AVAILABLE" both return true; a null
        /// state throws because Equals is called on it.
        /// </summary>
        public static bool IsMachineAvailable(string state)
        {
            return state.Equals("AVAILABLE", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only the two exact words match, ignoring case: "connected" gives true, but
        /// "UNASSIGNED_USER_CONNECTED" gives false here because it is a problematic state.
        /// </summary>
        public static bool IsMachinesInUse(string state)
        {
            if (state.Equals("DISCONNECTED", StringComparison.OrdinalIgnoreCase) ||
                state.Equals("CONNECTED", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// HashSet&lt;string&gt; uses the default case-sensitive comparer, so "ERROR" returns true
        /// but "error" returns false; a null state returns false rather than throwing.
        /// </summary>
        public static bool IsMachineProblematic(string state)
        {
            return MachineStateProblematicStates.Contains(state);
        }

        /// <summary>
        /// The lookup is exact-case like IsMachineProblematic, so "MAINTENANCE" matches but
        /// "Maintenance" does not.
        /// </summary>
        public static bool IsMachinePreparing(string state)
        {
            return MachineStatePreparingStates.Contains(state);
        }

        /// <summary>
        /// No state appears in both this set and the preparing set, so IsMachineProblematic and
        /// IsMachinePreparing never both return true for the same string. A state in neither set,
        /// such as "AVAILABLE", returns false from both helpers.
        /// </summary>
        private static HashSet<string> MachineStateProblematicStates = new HashSet<string>
        {
            "PROVISIONING_ERROR",
            "UNASSIGNED_USER_DISCONNECTED",
            "UNASSIGNED_USER_CONNECTED",
            "ERROR",
            "AGENT_UNREACHABLE",
            "AGENT_ERROR_DISABLED",
            "AGENT_ERROR_INVALID_IP",
            "AGENT_ERROR_NEEDS_REBOOT",
            "AGENT_ERROR_PROTOCOL_FAILURE",
            "AGENT_ERROR_DOMAIN_FAILURE",
            "AGENT_CONFIG_ERROR",
            "UNKNOWN",
            "ALREADY_USED",

        };

        /// <summary>
        /// Drain and maintenance states count as preparing rather than problematic.
        /// AGENT_ERROR_STARTUP_IN_PROGRESS is placed here although it has the AGENT_ERROR prefix, so
        /// it must not be moved to the problematic set by prefix.
        /// </summary>
        private static HashSet<string> MachineStatePreparingStates = new HashSet<string>
        {
          "PROVISIONING" ,
          "WAITING_FOR_AGENT" ,
          "CUSTOMIZING" ,
          "DELETING" ,
          "AGENT_ERROR_STARTUP_IN_PROGRESS" ,
          "VALIDATING" ,
          "AGENT_DRAIN_MODE" ,
          "AGENT_DRAIN_UNTIL_RESTART" ,
          "MAINTENANCE" ,
          "DISABLE_IN_PROGRESS" ,
          "DISABLED" 
        };
    }
}
