using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ZalriVio.PowerShell.Common;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    public partial class GetRunningActions
    {
        /// <summary>
        /// Reads the running actions from the response's JSON rows, keeps those whose RequestId and
        /// Source match the parameters that were given, and writes the rows kept as JSON.
        /// </summary>
        private void ParseFilterResponse(MonitorQueryResponse response)
        {
            List<JToken> results = JArray.Parse(response.Data).ToList();

            if (!string.IsNullOrEmpty(RequestId))
            {
                var matches = new List<JToken>();
                results.ForEach(item => FilterItem(item, matches, nameof(RequestId), RequestId));
                results = matches;
            }

            if (!string.IsNullOrEmpty(Source))
            {
                var matches = new List<JToken>();
                results.ForEach(item => FilterItem(item, matches, nameof(Source), Source));
                results = matches;
            }

            WriteObject(new JArray(results).ToString());
        }
    }
}
