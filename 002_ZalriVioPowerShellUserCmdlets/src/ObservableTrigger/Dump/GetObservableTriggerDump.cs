/*
 * Query variant of the trigger dump: runs Invoke-CUQuery, backed by InvokeQueryCmdlet, with the
 * trigger's table and fields, and forwards the sort and paging options only when they are set.
 */
using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService;

namespace ZalriVio.PowerShell.User.Cmdlets.ObservableTrigger.Dump
{
    [Cmdlet(VerbsCommon.Get, "CUObservableTriggerDump")]
    public class GetObservableTriggerDump : BaseObservableTriggerDump
    {
        #region [ Additional Parameters ]

        [Parameter(Mandatory = false, Position = 3)]
        public string Sort { get; set; }

        /// <summary>
        /// SortDir, Take and Skip are nullable, so an omitted value is null and is dropped instead
        /// of being sent as the type's default, such as 0.
        /// </summary>
        [Parameter(Mandatory = false, Position = 4)]
        public SortDirection? SortDir { get; set; }

        [Parameter(Mandatory = false, Position = 5)]
        public int? Take { get; set; }

        [Parameter(Mandatory = false, Position = 6)]
        public int? Skip { get; set; }

        #endregion

        protected override CmdletInfo MonitorQueryInfo
        {
            get { return new CmdletInfo("Invoke-CUQuery", typeof(InvokeQueryCmdlet)); }
        }

        protected override Dictionary<string, object> MonitorQueryParameters
        {
            get
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                // Sort is a string, so an empty string is still forwarded; only null is dropped.
                AddQueryParameter(result, "Sort", Sort);
                AddQueryParameter(result, "SortDir", SortDir);
                AddQueryParameter(result, "Take", Take);
                AddQueryParameter(result, "Skip", Skip);
                return result;
            }
        }
    }
}
