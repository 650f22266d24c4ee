namespace CalnoRix.InstalledSoftwareControllerShared
{
    /// <summary>
    /// One program installed on a machine, as its uninstall entry describes it. Programs of the
    /// same unique name on several machines are compared field by field.
    /// </summary>
    public class InstalledSoftwareInfo
    {
        public string UniqueName { get; set; }
        public string Name { get; set; }
        public string Program { get; set; }
        public string Publisher { get; set; }
        public string Version { get; set; }
        public string InstalledOn { get; set; }
        public string Size { get; set; }
        public string Source { get; set; }
        public string Location { get; set; }
        public string UninstallString { get; set; }
        public string ModifyString { get; set; }

        /// <summary>
        /// The machine (or user of a machine) the entry was read from.
        /// </summary>
        public Dashboards.Shared.ProviderDescriptor Machine { get; set; }
    }
}
