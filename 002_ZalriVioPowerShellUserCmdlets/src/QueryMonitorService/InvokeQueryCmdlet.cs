/*
 * Runs an ad hoc query against the query monitor service and returns it as PowerShell objects.
 * Parameters map one-to-one onto a MonitorQueryRequest; an optional single sort column is added
 * only when Sort is given. The JSON text the service returns is run through the ConvertFrom-Json
 * command class. The converted data is then wrapped with the response's status and counts in an
 * InvokeQueryResult.
 */
using System;
using System.Linq;
using ZalriVio.PowerShell.Common;
using System.Management.Automation;
using Microsoft.PowerShell.Commands;
using ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService.Results;

namespace ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService
{
    [Cmdlet(VerbsLifecycle.Invoke, "CUQuery")]
    public class InvokeQueryCmdlet : SecuredZalriVioPSCmdlet
    {
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Scheme { get; set; } = "Main";

        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Table { get; set; }

        [Parameter(Mandatory = true, Position = 3, ValueFromPipelineByPropertyName = true)]
        public string[] Fields { get; set; }

        /// <summary>
        /// Names one sort column; SortDir is used only when this is non-empty.
        /// </summary>
        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string Sort { get; set; }

        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        public SortDirection SortDir { get; set; }

        [Parameter(Mandatory = false, Position = 6, ValueFromPipelineByPropertyName = true)]
        public string Where { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 100 and has no range validation.
        /// </summary>
        [Parameter(Mandatory = false, Position = 7, ValueFromPipelineByPropertyName = true)]
        public int Take { get; set; } = 100;

        [Parameter(Mandatory = false, Position = 8, ValueFromPipelineByPropertyName = true)]
        public int Skip { get; set; }

        [Parameter(Mandatory = false, Position = 9, ValueFromPipelineByPropertyName = true)]
        public string Focus { get; set; } = string.Empty;

        [Parameter(Mandatory = false, Position = 10, ValueFromPipelineByPropertyName = true)]
        public string Search { get; set; } = string.Empty;

        [Parameter(Mandatory = false, Position = 11, ValueFromPipelineByPropertyName = true)]
        public string SearchField { get; set; } = string.Empty;

        [Parameter(Mandatory = false, Position = 12, ValueFromPipelineByPropertyName = false)]
        public SwitchParameter TranslateEnums { get; set; }

        [Parameter(Mandatory = false, Position = 13, ValueFromPipelineByPropertyName = true)]
        public string NodeId { get; set; } = string.Empty;

        protected override void ProcessRecord()
        {
            MonitorQueryRequest request = new MonitorQueryRequest
            {
                Scheme = this.Scheme,
                Table = this.Table,
                Fields = this.Fields,
                Sort = string.IsNullOrEmpty(Sort) ? new Tuple<string, SortDirection>[0] : new Tuple<string, SortDirection>[] { Tuple.Create(Sort, SortDir) },
                Where = this.Where,
                Take = this.Take,
                Skip = this.Skip,
                TakeAll = false, // set to false because we implement our own DI
                Focus = this.Focus,
                Search = this.Search,
                SearchField = this.SearchField,
                TranslateEnums = this.TranslateEnums.IsPresent,
                NodeId = this.NodeId,
            };

            InvokeServiceMethod(delegate (IQueryMonitorService svc)
                {
                    var queryResponse = svc.ExecuteQuery(request);

                    // *the cmdlet don't have any connection to the UI ServiceRunner*
                    if(queryResponse?.Success == false)
                    {
                        // Only an explicit Success of false throws here, and the message carries
                        // the service's error text.
                        throw new InvalidOperationException($"Query has failed with error: '{queryResponse.Error}'");
                    }

                    // Converts the JSON text into PowerShell objects before it is wrapped.
                    var data = DeserializeJson(queryResponse.Data);
                    var result = new InvokeQueryResult(queryResponse, data);

                    WriteObject(result);
                }
            );
        }

        /// <summary>
        /// Invokes the ConvertFrom-Json command class in-process on the text. Single throws unless
        /// exactly one object is produced.
        /// </summary>
        private static object DeserializeJson(string data) =>
            new ConvertFromJsonCommand { InputObject = data }
                .Invoke<object>()
                .Single();

        protected override void WriteSuccessMessage()
        {
        }
    }
}
