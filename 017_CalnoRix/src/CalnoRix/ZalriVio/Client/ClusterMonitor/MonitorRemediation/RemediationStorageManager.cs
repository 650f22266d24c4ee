/*
 * Holds the inputs for uploading a remediation zip file: the log-level request, the reports
 * manager, the local cluster node, a file path, and the organization, region and JWT token. These
 * are exposed through IRemediationZipFileUploadParameters, beside an exception type that carries
 * only a message.
 */
using System;
using System.IO;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.UploadFiles;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    /// <summary>
    /// Exception carrying only a message, with no inner exception or extra data.
    /// </summary>
    public class RemediationUploaderException : Exception
    {
        public RemediationUploaderException(string message) : base(message)
        {
        }
    }
    
    /// <summary>
    /// Plain settable property bag; no property is validated or given a default, so any member that
    /// is never set stays null.
    /// </summary>
    public class RemediationZipFileUploadParameters : IRemediationZipFileUploadParameters
    {
        //================================================================Properties
        public LogLevelRequest Request
        {
            get => _request;
            set => _request = value;
        }

        public MonitorRemediationReportsManager ReportsManager
        {
            get => _reportsManager;
            set => _reportsManager = value;
        }
        public LocalClusterNode LocalNode
        {
            get => _localNode;
            set => _localNode = value;
        }

        public string Path
        {
            get => _path;
            set => _path = value;
        }

        public string OrganizationId
        {
            get => _organizationId;
            set => _organizationId = value;
        }

        public string Region
        {
            get => _region;
            set => _region = value;
        }

        public string JwtToken
        {
            get => _jwtToken;
            set => _jwtToken = value;
        }

        //================================================================Members
        private LogLevelRequest _request;
        /// <summary>
        /// Backing fields, each read and written only through the matching property above.
        /// </summary>
        private MonitorRemediationReportsManager _reportsManager;
        private LocalClusterNode _localNode;
        private string _path;
        private string _organizationId;
        private string _region;
        private string _jwtToken;
    }
}
