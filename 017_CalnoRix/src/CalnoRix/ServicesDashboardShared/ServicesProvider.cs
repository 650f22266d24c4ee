namespace CalnoRix.ServicesDashboardShared
{
    /// <summary>
    /// The provider factory the services dashboard uses, set by the program that hosts it.
    /// </summary>
    public static class ServicesProvider
    {
        public static IServicesDashboardProvider Provider { get; set; }
    }
}
