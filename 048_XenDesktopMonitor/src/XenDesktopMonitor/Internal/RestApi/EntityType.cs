/*
 * Lists the kinds of entity handled here; Undefined comes first, so it is the enum's default zero
 * value.
 */
namespace XenDesktopMonitor.Internal.RestApi
{
    internal enum EntityType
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
        Connections
    }
}
