namespace CalnoRix.ServicesDashboardShared
{
    /// <summary>
    /// The new settings of a service from the edit dialog; IsEditStartupType and IsEditLogonAs say
    /// which of the two groups apply.
    /// </summary>
    public class ServiceProperties
    {
        public bool IsEditStartupType { get; set; }
        public string StartupType { get; set; }
        public bool DelayedAutoStart { get; set; }

        public bool IsEditLogonAs { get; set; }
        public bool IsUseLocalAccount { get; set; }
        public bool IsAllowToInteractWithDesktop { get; set; }
        public string AccountName { get; set; }
        public string AccountPassword { get; set; }
    }
}
