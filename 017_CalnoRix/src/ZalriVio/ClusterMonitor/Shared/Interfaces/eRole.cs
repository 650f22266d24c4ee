/*
 * Flags enum of node roles. Each role is a distinct power of two, so a node's roles fit one int
 * mask; for example, Monitoring | Broker = 2 | 512 = 514.
 */
using System;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    [Flags]
    public enum eRole
    {
        None = 0,
        FolderAggregation = 1,
        Monitoring = 2,
        ActiveCoordinator = 4,
        BackupCoordinator = 8,
        AssocIndex = 16,
        LicenseAggregation = 32,
        ViewNode = 64,
        UploaderDriver = 128,
        MonitorsManager = 256,
        Broker = 512,
        GlobalAggregation = 1024,
        CitrixIncidentManager = 2048
    }
}
