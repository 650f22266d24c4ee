/*
 * Export variant of the trigger dump: runs Export-CUQuery, backed by ExportQueryCmdlet, with the
 * trigger's table and fields, and forwards OutputFolder, FileName and FileFormat only when they
 * are set.
 */
using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService;

namespace ZalriVio.PowerShell.User.Cmdlets.ObservableTrigger.Dump
{
    [Cmdlet(VerbsData.Export, "CUObservableTriggerDump")]
    public class ExportObservableTriggerDump : BaseObservableTriggerDump
    {
        #region [ Additional Parameters ]

        [Parameter(Mandatory = false, Position = 3)]
        public string OutputFolder { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public string FileName { get; set; }

        /// <summary>
        /// Nullable, so an omitted format stays null and AddQueryParameter leaves it out of the
        /// query call.
        /// </summary>
        [Parameter(Mandatory = false, Position = 5)]
        public FormatType? FileFormat { get; set; }

        #endregion

        protected override CmdletInfo MonitorQueryInfo
        {
            get { return new CmdletInfo("Export-CUQuery", typeof(ExportQueryCmdlet)); }
        }

        protected override Dictionary<string, object> MonitorQueryParameters
        {
            get
            {
                // Rebuilt on every read, so it reflects the current parameter values for each
                // record.
                Dictionary<string, object> result = new Dictionary<string, object>();
                AddQueryParameter(result, "OutputFolder", OutputFolder);
                AddQueryParameter(result, "FileName", FileName);
                AddQueryParameter(result, "FileFormat", FileFormat);
                return result;
            }
        }
    }
}
