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
    }
}
