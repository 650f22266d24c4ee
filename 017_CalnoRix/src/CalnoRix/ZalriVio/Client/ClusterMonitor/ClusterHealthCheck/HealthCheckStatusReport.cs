using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// One manager's health check: the single checks it ran. It is faulty when any check is
    /// faulty or carries an error message.
    /// </summary>
    [DataContract]
    [KnownType(typeof(RoleHealthCheckSingleReport))]
    public class HealthCheckStatusReport
    {
        [DataMember]
        private List<HealthCheckSingleReport> _reports = new List<HealthCheckSingleReport>();

        /// <summary>
        /// A new, empty report each time.
        /// </summary>
        public static HealthCheckStatusReport DefaultStatusReport
        {
            get { return new HealthCheckStatusReport(); }
        }

        [DataMember]
        public eHealthCheckManager ManagerName { get; set; }

        public IEnumerable<HealthCheckSingleReport> HealthCheckReports
        {
            get { return _reports; }
        }

        public bool IsFaulty
        {
            get { return _reports.Any(r => r.Faulty || !string.IsNullOrEmpty(r.ErrorMessage)); }
        }

        public bool IsHealthCheckValid
        {
            get { return !IsFaulty; }
        }

        public bool HasRemediationAction
        {
            get { return _reports.Any(r => r.HasRemediationAction); }
        }

        public void AddCheckReport(HealthCheckSingleReport report)
        {
            AddHealthCheckReport(report);
        }

        public void AddRoleReport(RoleHealthCheckSingleReport report)
        {
            AddHealthCheckReport(report);
        }

        public void AddHealthCheckReport(HealthCheckSingleReport report)
        {
            if (report != null)
            {
                _reports.Add(report);
            }
        }
    }
}
