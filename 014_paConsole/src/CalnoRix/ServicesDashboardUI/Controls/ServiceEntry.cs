namespace CalnoRix.ServicesDashboardUI.Controls
{
    /// <summary>
    /// One row of the services comparison grid: a service as one machine has it (or "N/A" values
    /// for a machine without it). Empty is the status icon column, whose image the grid picks from
    /// Status.
    /// </summary>
    public class ServiceEntry
    {
        public ServiceEntry(string machine, string os, string name, string serviceName, string exists, string status,
            string startupType, string path, string logonAs, string description, string machineUniqueName)
        {
            Machine = machine;
            OS = os;
            Name = name;
            ServiceName = serviceName;
            Exists = exists;
            Status = status;
            StartupType = startupType;
            Path = path;
            LogonAs = logonAs;
            Description = description;
            MachineUniqueName = machineUniqueName;
        }

        public string Empty => "";

        public string Machine { get; set; }

        public string OS { get; set; }

        /// <summary>The service's display name.</summary>
        public string Name { get; set; }

        public string ServiceName { get; set; }

        public string Exists { get; set; }

        public string Status { get; set; }

        public string StartupType { get; set; }

        public string Path { get; set; }

        public string LogonAs { get; set; }

        public string Description { get; set; }

        public string MachineUniqueName { get; set; }
    }
}
