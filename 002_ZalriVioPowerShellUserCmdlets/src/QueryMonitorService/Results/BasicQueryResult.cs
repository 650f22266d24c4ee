/*
 * A read-only snapshot of a service response's status, error, counts, stats, time and request ID,
 * shared by the export and invoke results. The constructor copies each value once; a null response
 * throws NullReferenceException on the first access.
 */
using ZalriVio.PowerShell.Common;
using System;

namespace ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService.Results
{
    public class BasicQueryResult
    {
        public bool Success { get; }

        public string Error { get; }

        public int ErrorCode { get; }

        public int Total { get; }

        public int Returned { get; }

        public MonitorQueryStats Stats { get;  }

        public DateTimeOffset CurrentTime { get; }

        public string RequestId { get; }

        public BasicQueryResult(MonitorQueryResponse queryResponse)
        {
            this.Success = queryResponse.Success;
            this.Error = queryResponse.Error;
            this.ErrorCode = queryResponse.ErrorCode;
            this.Total = queryResponse.Total;
            this.Returned = queryResponse.Returned;
            this.Stats = queryResponse.Stats;
            this.CurrentTime = queryResponse.CurrentTime;
            this.RequestId = queryResponse.RequestId;
        }
    }
}
