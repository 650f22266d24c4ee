namespace CalnoRix.InstalledSoftwareControllerShared
{
    /// <summary>
    /// The provider factory the installed software dashboard uses, set by the program that hosts it.
    /// </summary>
    public static class InstalledSoftwareControllerProvider
    {
        public static IInstalledSoftwareControllerProvider Provider { get; set; }
    }
}
