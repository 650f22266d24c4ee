/*
 * Pairs the basic response fields with query data that has already been converted; Data stores it
 * unchanged.
 */
using ZalriVio.PowerShell.Common;

namespace ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService.Results
{
    public class InvokeQueryResult : BasicQueryResult
    {
        public object Data { get; }

        public InvokeQueryResult(MonitorQueryResponse queryResponse, object data) : base(queryResponse)
        {
            this.Data = data;
        }
    }
}
