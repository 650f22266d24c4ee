/*
 * Asks the service for the permitted computers, optionally narrowed by a folder path and a search
 * string, and writes one object per computer. Both parameters are optional and are passed as they
 * are, so unbound ones reach the service as null.
 */
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "CUComputers")]
    public class ListComputers : ZalriVioPSCmdlet
    {
        [Parameter(
            Mandatory = false,
            Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public string FolderPath { get; set; }

        [Parameter(
            Mandatory = false,
            Position = 2,
            ValueFromPipelineByPropertyName = true)]
        public string Match { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                var reqest = new GetComputersRequest
                {
                    FolderPath = FolderPath,
                    Search = Match
                };

                var response = svc.GetPermittedComputersForUser(reqest);

                // A null list ends the call with no output and no error.
                if (response.List == null)
                    return;

                // Default display is limited to these eight properties, and each computer object
                // keeps the rest of its properties.
                var defaultProperties = new[]
                    {
                        "Name",
                        "FQDN",
                        "Domain",
                        "Path",
                        "Description",
                        "Port",
                        "Id",
                               "SiteId"
                        };

                response.List.ForEach(i =>
                {
                    var obj = SetDefaultProperties(i, defaultProperties);
                    WriteObject(obj);
                });
            });
        }

        /// <summary>
        /// Empty, so no message follows the listed objects.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
