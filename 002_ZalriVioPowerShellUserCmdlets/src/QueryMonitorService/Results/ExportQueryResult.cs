/*
 * Adds the data file's path to the basic result. Before construction, ExportQueryCmdlet sets
 * DataFilePath to the copied file in the output folder.
 */
using ZalriVio.PowerShell.Common;

namespace ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService.Results
{
    public class ExportQueryResult : BasicQueryResult
    {
        public string FullFilePath { get; }

        public ExportQueryResult(MonitorQueryResponse queryResponse) : base(queryResponse)
        {
            this.FullFilePath = queryResponse.DataFilePath;
        }
    }
}
