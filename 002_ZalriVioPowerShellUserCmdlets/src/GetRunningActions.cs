/*
 * Lists the running actions reported by the query monitor service. ProcessRecord builds a paging
 * request from Take and Skip and sends it through InvokeServiceMethod. If the returned JSON text
 * is non-empty, it goes to ParseFilterResponse; otherwise a plain message is written. FilterItem
 * adds a JSON item to a results list when one of the item's string fields matches a given value,
 * ignoring case.
 */
using System;
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "CURunningActions")]
    public partial class GetRunningActions : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string RequestId { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Source { get; set; }

        /// <summary>
        /// PowerShell binding rejects any supplied value outside 1 to 500; when the parameter is
        /// omitted, the default of 500 is used.
        /// </summary>
        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        [ValidateRange(1, 500)]
        public int Take { get; set; } = 500;

        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public int Skip { get; set; }


        protected override void ProcessRecord()
        {
            // The request is built before the service call so the delegate below can capture it.
            MonitorQueryRequest request = CreateDefaultRequest();


            InvokeServiceMethod(delegate (IQueryMonitorService svc)
               {
                   MonitorQueryResponse response = svc.GetRunningActions(request);

                   // Null and empty Data both take the else branch, so the pipeline gets a single
                   // string instead of result objects.
                   if (!string.IsNullOrEmpty(response.Data))
                   {
                       ParseFilterResponse(response);
                   }
                   else
                   {
                       WriteObject("No running actions were found");
                   }
               }
            );
        }

        /// <summary>
        /// Reads the item's filterKey field as a string and adds the item only when that string is
        /// non-empty and equals filterValueToCompare under invariant-culture, case-insensitive
        /// comparison. For example, "Running" matches "RUNNING".
        /// </summary>
        private void FilterItem(JToken item, List<JToken> resultsList, string filterKey, string filterValueToCompare)
        {
            var itemFilterKey = item[filterKey].Value<string>();
            if (!string.IsNullOrEmpty(itemFilterKey))
            {
                if (itemFilterKey.Equals(filterValueToCompare, StringComparison.InvariantCultureIgnoreCase))
                {
                    resultsList.Add(item);
                }
            }
        }

        /// <summary>
        /// Asks for every field ("*") with no sort, filter, focus or search. TakeAll is false, so
        /// only the Take and Skip values from the parameters bound the page.
        /// </summary>
        private MonitorQueryRequest CreateDefaultRequest()
        {
            var request = new MonitorQueryRequest
            {
                Sort = new Tuple<string, SortDirection>[0],
                Where = string.Empty,
                Take = this.Take,
                Skip = this.Skip,
                TakeAll = false,
                Focus = string.Empty,
                Search = string.Empty,
                SearchField = string.Empty,
                TranslateEnums = false,

                Fields = new string[] { "*" },
            };

            return request;
        }

        protected override void WriteSuccessMessage()
        {
            //Nothing to write success because get data
        }
    }
}
