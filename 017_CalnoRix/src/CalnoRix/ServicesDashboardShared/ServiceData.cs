namespace CalnoRix.ServicesDashboardShared
{
    /// <summary>
    /// One Windows service as a machine reports it; the provider fills in the machine's OS caption
    /// and unique name, and the engine groups services of several machines by display name.
    /// </summary>
    public class ServiceData
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public string StartupType { get; set; }
        public bool DelayedAutoStart { get; set; }
        public string LogonAs { get; set; }
        public string ExePath { get; set; }
        public string OsName { get; set; }
        public string MachineUniqueName { get; set; }
    }
}
