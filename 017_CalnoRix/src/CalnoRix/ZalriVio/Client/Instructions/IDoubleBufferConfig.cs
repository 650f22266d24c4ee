/*
 * Configuration values: auto exec job and queue limits overall and per target, action stat
 * reporting, insert rate and report batch size.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public interface IDoubleBufferConfig
    {
        int MaxAutoExecJobsforTarget();
        int MaxAutoExecJobs();
        int MaxAutoExecQueueSizeTotal();
        int MaxAutoExecQueueSizeTarget();
        bool ReportActionStats();
        TimeSpan GetInsertRate();
        int GetActionsStatReport();
        int GetReportEventBatchSize { get; }
    }
}
