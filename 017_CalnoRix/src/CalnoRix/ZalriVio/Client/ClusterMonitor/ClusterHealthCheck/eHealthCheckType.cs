namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    public enum eHealthCheckType
    {
        AllPartitionsAreAssigned,
        EnoughCapacityInConfiguredMonitors,
        EnoughCapacityInJoinedMonitors,
        SingleRoleAssignment,
        SingleRolePerSiteAssignment,
        DeclinedRoles
    }
}
