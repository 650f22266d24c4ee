namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The console's edition flags, kept for the whole process. The session providers set the
    /// VMware Horizon mode and the session screenshot switch from the sign-in response; every flag
    /// is false until something sets it.
    /// </summary>
    public static class ConsoleEdition
    {
        public static bool IsConsoleInCuForVirtualServersMode { get; set; }

        public static bool IsConsoleInCuForVMwareHorizonMode { get; set; }

        public static bool DisableGetSessionScreenshot { get; set; }

        /// <summary>The support address that the offline-licence request and the help mail go to.</summary>
        public static string GetSupportEmail()
        {
            return "support@vendor.example";
        }

        /// <summary>The support address that messages tell the user to contact.</summary>
        public static string GetSupportLinkEmail()
        {
            return GetSupportEmail();
        }

        /// <summary>The address that licence requests go to: the offline licence request goes to support.</summary>
        public static string GetSupportLicensingLinkEmail()
        {
            return GetSupportEmail();
        }

        /// <summary>The sales address that the trial form shows.</summary>
        public static string GetSalesEmail()
        {
            return "sales@vendor.example";
        }
    }
}
