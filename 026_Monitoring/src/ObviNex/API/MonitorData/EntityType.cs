/*
 * Gives each kind of queried entity a fixed number. Undefined is zero, so a default EntityType
 * value is Undefined.
 */
namespace ObviNex.API.MonitorData
{
    public enum EntityType
    {
        Undefined = 0,
        Computers = 1,
        Sessions = 2,
        Applications = 3,
        ApplicationInstances = 4,
        Site = 5,
        Catalogs = 6,
        CloudConnectors = 7,
        ResourceLocations = 8,
        DeliveryGroups = 9,
        Users = 10,
        ConnectionFailureLogs = 11,
        AnalyticsSessions = 12,
        Connections = 13,
        OdataCatalogs = 14
    }
}
