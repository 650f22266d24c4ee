/*
 * Wraps a MonitorQueryResponse as a BasicQueryResult, handing it straight to the base constructor
 * and adding no members of its own.
 */
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.GPUMonitoring;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService.Results;

namespace ZalriVio.PowerShell.User.Cmdlets.GPUMonitoring
{
    public class GPUMonitoringResult : BasicQueryResult
    {
        public GPUMonitoringResult(MonitorQueryResponse queryResponse) : base(queryResponse)
        {
        }
    }
}
