namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts
{
    /// <summary>
    /// Values of MasterClaim.ValidationType: a claim validated against the master service, or one
    /// the members settled among themselves.
    /// </summary>
    public static class ValidationTypes
    {
        public const int Offline = 0;
        public const int Online = 1;
    }
}
