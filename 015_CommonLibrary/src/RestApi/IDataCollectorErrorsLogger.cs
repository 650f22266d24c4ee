/*
 * Lists the kinds of data a collector fetches, with alias names that share values, and the
 * interface that reports a failed fetch of one kind.
 */
namespace CommonLibrary.RestApi
{
    public enum EntityType
    {
        Undefined,
        Computers,
        Sessions,
        Applications,
        ApplicationInstances,
        Site,
        Catalogs,
        CloudConnectors,
        ResourceLocations,
        DeliveryGroups,
        Users,
        ConnectionFailureLogs,
        Connections,
        // The names the monitor provider's calls use, for the same kinds of data.
        Machine = Computers,
        Session = Sessions,
        Application = Applications,
        ApplicationInstance = ApplicationInstances,
        Catalog = Catalogs,
        CloudConnector = CloudConnectors,
        ResourceLocation = ResourceLocations,
        DeliveryGroup = DeliveryGroups,
        DesktopGroup = DeliveryGroups,
        User = Users,
        ConnectionFailureLog = ConnectionFailureLogs,
        ConnectionFailure = ConnectionFailureLogs,
        Connection = Connections,
        /// <summary>
        /// With no explicit value, Hypervisor continues from Connection, which equals Connections
        /// (12): Hypervisor is 13 and Zone is 14, apart from every earlier member.
        /// </summary>
        Hypervisor,
        Zone
    }

    public interface IDataCollectorErrorsLogger
    {
        void LogError(
            EntityType entityType,
            string url,
            int errorCode,
            string errorMessage);
    }
}
