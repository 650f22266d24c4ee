/*
 * Declares ClientMetricsState as an empty public class with no fields, properties, constructors or
 * methods, so its instances carry no state and expose nothing beyond what every object inherits.
 */
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Instructions.Reports;
using CalnoRix.ZalriVio.InstructionsModel.Interfaces;
using CalnoRix.ZalriVio.LicensingModel.Contracts;
using CalnoRix.ZalriVio.MinuteCache.Log;
using CalnoRix.ZalriVio.MinuteCache.Sessions;
using CalnoRix.ZalriVio.SQLite;
using CalnoRix.ZalriVio.T1.Manager;
using CalnoRix.ZalriVio.T1.Manager.Client.Managers;
using CalnoRix.ZalriVio.UsageCache;
using CalnoRix.Services;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class ClientMetricsState
    {
    }
}
