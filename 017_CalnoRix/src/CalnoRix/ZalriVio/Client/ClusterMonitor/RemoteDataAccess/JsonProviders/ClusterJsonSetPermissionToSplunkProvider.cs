/*
 * Switches the query performance logger's event reporting on or off. On construction, the switch
 * is seeded from a "ReportToSplunk" registry value under a user-hive key. When the switch changes
 * at runtime, it is applied to the local logger first and then forwarded to each other cluster
 * node through its control-message proxy.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ClusterMonitor.Shared.Managers;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Common.Json;
using CalnoRix.ZalriVio.Schema.Queries;
using System;
using System.Linq;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class ClusterJsonSetPermissionToSplunkProvider : Interfaces.IJsonSetPermissionToSplunkProvider
    {
        private const string _zalriVioWtestKey = @"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc";
        private MonitorCluster _cluster;

        public ClusterJsonSetPermissionToSplunkProvider(MonitorCluster cluster)
        {
            _cluster = cluster;
            SetQueryApiPerformanceLoggerDefaultReporting();
        }

        private static void SetQueryApiPerformanceLoggerDefaultReporting()
        {
            try
            {
                // The key is opened read-only. A missing key leaves the current setting; a missing
                // value falls back to 0 and turns reporting off. Only a value of exactly 1 turns
                // it on, so 2 turns it off. Any exception, such as a value that cannot convert to
                // an integer, is swallowed.
                using (var subKey = Registry.Users.OpenSubKey(_zalriVioWtestKey, false))
                {
                    if (subKey != null)
                    {
                        var regVal = subKey.GetValue("ReportToSplunk", 0);
                        if (regVal != null)
                        {
                            QueryAPIPerformanceLogger.SetShouldReportEvent(Convert.ToInt32(regVal) == 1);
                        }
                    }
                }
            }
            catch { }
        }

        public JToken SetPermissionToSplunkLogger(bool shouldReport)
        {
            QueryAPIPerformanceLogger.SetShouldReportEvent(shouldReport);

            // The local node is skipped by ID because its setting was already applied above, and
            // nodes whose proxy is null are skipped. Exceptions from a remote call are not caught
            // and stop the loop.
            foreach (var n in _cluster.Nodes.ToArray())
            {
                if (!_cluster.LocalNode.ID.Equals(n.ID))
                {
                    var messages = (n.GetControlMessages()).Proxy;
                    if (messages != null)
                    {
                        messages.EnableQueryProfiling(shouldReport);
                    }
                }
            }

            return JToken.FromObject("OK");//this is a reply to the client. so it needs to be a JSON
        }
    }
}
