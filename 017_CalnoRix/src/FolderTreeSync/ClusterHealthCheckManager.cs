/*
 * Runs the cluster's health-check reporters, keeps the reports flagged faulty and lets reporters
 * fix themselves. The constructor takes the reporter list from the cluster controller once. Each
 * pulse call then clears and refills the shared report list, which GetStatusReports exposes.
 * Dispose closes a local-node service through the same controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.EventAggregator;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.Services;
using log4net;

namespace FolderTreeSync
{
    internal class ClusterHealthCheckManager : IHealthCheckManager, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.HealthCheckManager");

        private readonly IClusterController _mslsController;
        private List<HealthCheckStatusReport> _healthCheckStatusReports;
        private List<IHealthCheckReporter> _healthCheckReportersList;

        public ClusterHealthCheckManager(IClusterController mslsController)
        {
            _healthCheckStatusReports = new List<HealthCheckStatusReport>();
            _healthCheckReportersList = new List<IHealthCheckReporter>();
            _mslsController = mslsController;
            // Must follow the controller assignment above, because it reads the reporter list from
            // that controller.
            InitHealthCheckReporters();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller's view is cleared and refilled by
        /// the next pulse.
        /// </summary>
        IEnumerable<HealthCheckStatusReport> IHealthCheckManager.GetStatusReports => _healthCheckStatusReports;

        public void HealthCheckStatusReportsForClusterPulse()
        {
            // Clearing first means the list holds only the faults found in this pulse.
            _healthCheckStatusReports.Clear();
            foreach (var healthCheckManager in _healthCheckReportersList)
            {
                HealthCheckStatusReport healthCheckStatusReport = null;
                try
                {
                    // If Validate throws, the report stays null, so the logged manager name is
                    // empty and the loop moves on to the next reporter.
                    healthCheckStatusReport = healthCheckManager.Validate();
                    if (healthCheckStatusReport.IsFaulty)
                    { _healthCheckStatusReports.Add(healthCheckStatusReport); }
                    // AutoFix depends only on HasRemediationAction, not on IsFaulty. A faulty
                    // report is stored before the fix runs.
                    if (healthCheckStatusReport.HasRemediationAction)
                    { healthCheckManager.AutoFix(healthCheckStatusReport); }
                }
                catch (Exception ex)
                {
                    Logger.Error($"An error occurred while performing health check on a component {healthCheckStatusReport?.ManagerName}.", ex);
                }
            }
        }

        private void ApplyRemediationActions()
        {
            try
            {
                var healthCheckStatusReports = _healthCheckStatusReports.Where(x => !x.IsHealthCheckValid);
                var eventAggregator = ServiceDirector.TryGetService<IEventAggregator>();
                foreach (var reportesEnum in healthCheckStatusReports)
                {
                    var reports = reportesEnum.HealthCheckReports.Where(x => !string.IsNullOrEmpty(x.ErrorMessage));
                    if (reports.Any())
                    {
                        // The event name is the manager name plus a suffix; a manager named Disk
                        // gives "DiskApplyFix".
                        eventAggregator.Publish(reportesEnum.ManagerName + "ApplyFix", new RemediationActionsEventArgs(reports));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one in Publish, skips the remaining reports.
                Logger.Warn("Cant apply remediation actions for cluster", ex);
            }
        }

        public void Dispose()
        {
            // With no local node, nothing is closed.
            _mslsController.Cluster.LocalNode?.CloseService("HealthCheckStatus");
        }

        private void InitHealthCheckReporters()
        {
            // ToList takes a snapshot, so reporters the controller gains later are not run.
            _healthCheckReportersList = _mslsController.GetAllHealthCheckReporters().ToList();
        }

    }
}
