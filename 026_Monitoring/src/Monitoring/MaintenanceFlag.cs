namespace Monitoring
{
    /// <summary>
    /// The body of a management request that puts a resource in or out of maintenance mode.
    /// </summary>
    internal class MaintenanceFlag<T>
    {
        public MaintenanceFlag(T inMaintenanceMode)
        {
            InMaintenanceMode = inMaintenanceMode;
        }

        public T InMaintenanceMode { get; }
    }
}
