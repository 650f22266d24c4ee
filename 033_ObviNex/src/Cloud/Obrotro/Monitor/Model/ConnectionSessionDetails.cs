/*
 * Plain mutable data holders for a connection session. The session record carries a nullable
 * machine id and nullable timestamps, and nests a machine record and a user record. A separate
 * record pairs a failure time with an integer failure code.
 */
using System;

namespace Cloud.Obrotro.Monitor.Model
{
    public class ConnectionSessionInfo
    {
        public ConnectionSessionInfo()
        {
        }

        public Guid? MachineId { get; set; }
        public DateTimeOffset? StartDate { get; set; }
        /// <summary>
        /// Nullable here. The FailureDate on ConnectionFailureLogInfo is not nullable, so it always
        /// holds a value.
        /// </summary>
        public DateTimeOffset? FailureDate { get; set; }
        public ConnectionMachineInfo Machine { get; set; }
        public ConnectionUserInfo User { get; set; }
    }

    public class ConnectionMachineInfo
    {
        public ConnectionMachineInfo()
        {
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string DnsName { get; set; }
        public Guid? DesktopGroupId { get; set; }
        public bool? IsInMaintenanceMode { get; set; }
    }

    public class ConnectionUserInfo
    {
        public ConnectionUserInfo()
        {
        }
        public string Upn { get; set; }
        public string UserName { get; set; }
    }

    public class ConnectionFailureLogInfo
    {
        public ConnectionFailureLogInfo()
        {
        }

        public DateTimeOffset FailureDate { get; set; }
        /// <summary>
        /// Stored as a plain int rather than an enum type, so any integer is accepted.
        /// </summary>
        public int ConnectionFailureEnumValue { get; set; }
    }
}
