using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;

namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// What a zip upload needs: the request it answers, the organisation and token to upload with,
    /// and where to report its steps.
    /// </summary>
    public interface IRemediationZipFileUploadParameters
    {
        LogLevelRequest Request { get; }

        string OrganizationId { get; }

        string JwtToken { get; }

        MonitorRemediationReportsManager ReportsManager { get; }

        global::ZalriVio.ClusterMonitor.Shared.DataStructure.LocalClusterNode LocalNode { get; }
    }
}
