namespace CalnoRix.InstalledSoftwareControllerShared
{
    /// <summary>
    /// Which fields of an installed program count when machines are compared (and which columns
    /// the comparison shows). All of them count by default.
    /// </summary>
    public class InstalledSoftwareCompareObject
    {
        public bool IsVersionCompare { get; set; } = true;

        public bool IsSizeCompare { get; set; } = true;

        public bool IsInstalledOnCompare { get; set; } = true;

        public bool IsSourceCompare { get; set; } = true;

        public bool IsLocationCompare { get; set; } = true;

        public bool IsUninstallStringCompare { get; set; } = true;

        public bool IsModifyStringCompare { get; set; } = true;

        public bool IsPublisherCompare { get; set; } = true;
    }
}
