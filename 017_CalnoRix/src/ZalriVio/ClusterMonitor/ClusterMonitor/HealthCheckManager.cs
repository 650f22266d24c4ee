/*
 * Holds the health-check reporters taken from the cluster controller at construction and runs them
 * all on each cluster pulse. It keeps the faulty reports for GetStatusReports and asks a reporter
 * to auto-fix when its report has a remediation action. A reporter that throws is logged and the
 * rest still run. Dispose closes the local node's HealthCheckStatus service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.EventAggregator;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.Services;

namespace ZalriVio.ClusterMonitor.ClusterMonitor
{
    /// <summary>
    /// The cluster health check manager validates required components on cluster
    /// and responsible for gathering, generating and sending the reports. part of the ClusterStatus service
    /// </summary>
    internal class HealthCheckManager : IHealthCheckManager, IDisposable
    {
        #region Field Members
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.HealthCheckManager");
        private readonly IClusterController _clusterController;
        private List<IHealthCheckReporter> _healthCheckReporters;
        /// <summary>
        /// Holds faulty reports from the latest pulse only; each call to
        /// HealthCheckStatusReportsForClusterPulse rebuilds it.
        /// </summary>
        private List<HealthCheckStatusReport> _healthCheckReports;
        #endregion Field Members

        /// <summary>
        /// Generates IHealthCheckReport based on the cluster basic validation.
        /// </summary>
        ///  /// <param name="clusterController">Cluster controller is used to create the reporters</param>
        public HealthCheckManager(IClusterController clusterController)
        {
            _healthCheckReports = new List<HealthCheckStatusReport>();
            _healthCheckReporters = new List<IHealthCheckReporter>();
            _clusterController = clusterController;
            // Reporters are read once here, so reporters the controller offers later are not
            // picked up.
            this.Initialize();
        }

        #region IHealthCheckManager Members

        /// <summary>
        /// Exposes the list itself, which the next pulse clears and refills.
        /// </summary>
        IEnumerable<HealthCheckStatusReport> IHealthCheckManager.GetStatusReports => _healthCheckReports;

        public void HealthCheckStatusReportsForClusterPulse()
        {
            // Clearing first drops reports of components that are no longer faulty.
            _healthCheckReports.Clear();
            foreach (var reporter in _healthCheckReporters)
            {
                HealthCheckStatusReport healthCheckStatusReport = null;
                try
                {
                    healthCheckStatusReport = reporter.Validate();
                    // A null report throws here and is logged below with an empty component name.
                    if (healthCheckStatusReport.IsFaulty)
                    {
                        _healthCheckReports.Add(healthCheckStatusReport);
                    }

                    // AutoFix depends only on HasRemediationAction, so a non-faulty report can
                    // still trigger it. If AutoFix throws, a report already added stays in the
                    // list.
                    if (healthCheckStatusReport.HasRemediationAction)
                    {
                        reporter.AutoFix(healthCheckStatusReport);
                    }
                }
                catch (Exception e)
                {
                    // Null-conditional because an exception from Validate leaves the report null.
                    Log.Error(
                        $"An error occurred while performing health check on a component {healthCheckStatusReport?.ManagerName}.", e);
                }
            }
        }
        #endregion IHealthCheckManager Members

        #region Private Helpers

        /// <summary>
        /// Executing remediation on faulty reports 
        /// </summary>
        private void ApplyRemediationActionsOnReport()
        {
            try
            {
                // Filters on IsHealthCheckValid, not IsFaulty, and is evaluated lazily inside the
                // loop.
                var faultyReports =
                    _healthCheckReports.Where(healthCheckReport => !healthCheckReport.IsHealthCheckValid);

                var eventAggregator = ServiceDirector.TryGetService<IEventAggregator>();

                //for each manager, send to it his own reports
                foreach (var faultyReport in faultyReports)
                {
                    var remediationActions = faultyReport.HealthCheckReports.Where(x => !string.IsNullOrEmpty(x.ErrorMessage));
                    // A manager named Storage receives the event StorageApplyFix, carrying only
                    // the entries that have an error message.
                    if (remediationActions.Any())
                        eventAggregator.Publish(faultyReport.ManagerName + "ApplyFix",
                            new RemediationActionsEventArgs(remediationActions));
                }
            }
            catch (Exception exception)
            {
                Log.Warn("Cant apply remediation actions for cluster", exception);
            }
        }

        public void Dispose()
        {
            // With no local node, nothing is closed.
            _clusterController.Cluster.LocalNode?.CloseService("HealthCheckStatus");
        }

        /// <summary>
        /// Collecting all the components that need to be validated
        /// </summary>
        private void Initialize()
        {
            _healthCheckReporters = _clusterController.GetAllHealthCheckReporters().ToList();
        }
        #endregion

    }
}
