/*
 * Exports a query result set to a file in a folder the user chooses. The output folder is resolved
 * and checked first, so a missing folder fails before any service work is done. The query then
 * runs with TakeAll and export settings, and the service reports the path of the data file it
 * wrote. That file is copied into the output folder and the original is deleted. The new path is
 * returned in an ExportQueryResult.
 */
using System;
using ZalriVio.PowerShell.Common;
using System.Management.Automation;
using ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService.Results;
using System.IO;

namespace ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService
{
    [Cmdlet(VerbsData.Export, "CUQuery")]
    public class ExportQueryCmdlet : SecuredZalriVioPSCmdlet
    {
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string OutputFolder { get; set; }

        /// <summary>
        /// Defaults to the "Main" scheme when omitted.
        /// </summary>
        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Scheme { get; set; } = "Main";

        [Parameter(Mandatory = true, Position = 3, ValueFromPipelineByPropertyName = true)]
        public string Table { get; set; }

        [Parameter(Mandatory = true, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string[] Fields { get; set; }

        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        public string Where { get; set; } = string.Empty;

        [Parameter(Mandatory = false, Position = 6, ValueFromPipelineByPropertyName = true)]
        public string Focus { get; set; } = string.Empty;

        [Parameter(Mandatory = false, Position = 7, ValueFromPipelineByPropertyName = true)]
        public string Search { get; set; } = string.Empty;

        [Parameter(Mandatory = false, Position = 8, ValueFromPipelineByPropertyName = true)]
        public string SearchField { get; set; } = string.Empty;

        /// <summary>
        /// A switch is not bound from pipeline properties; its presence alone turns enum
        /// translation on.
        /// </summary>
        [Parameter(Mandatory = false, Position = 9, ValueFromPipelineByPropertyName = false)]
        public SwitchParameter TranslateEnums { get; set; }

        [Parameter(Mandatory = false, Position = 10, ValueFromPipelineByPropertyName = true)]
        public string FileName { get; set; } = string.Empty;

        [Parameter(Mandatory = false, Position = 11, ValueFromPipelineByPropertyName = true)]
        public FormatType FileFormat { get; set; }

        protected override void ProcessRecord()
        {
            // without -OutputFolder is as current, with just the directory name - the target folder commended
            OutputFolder = string.IsNullOrWhiteSpace(OutputFolder) ? SessionState.Path.CurrentFileSystemLocation.Path : OutputFolder;

            // a folder should be creaed by the user for security/proper path sake
            if (!Directory.Exists(OutputFolder))
            {
                // Thrown before the request is built, so a wrong folder never reaches the service.
                throw new InvalidOperationException($"Output folder does not exist: '{OutputFolder}'");
            }

            // TakeAll is true and Take and Skip are not set, so the export is not paged. The sort
            // list is empty, so no sort is requested.
            MonitorQueryRequest request = new MonitorQueryRequest
            {
                Scheme = this.Scheme,
                Table = this.Table,
                Fields = this.Fields,
                Sort = new Tuple<string, SortDirection>[0],
                Where = this.Where,
                TakeAll = true,
                Focus = this.Focus,
                Search = this.Search,
                SearchField = this.SearchField,
                TranslateEnums = this.TranslateEnums.IsPresent,

                ExportFileName = this.FileName,
                ExportFileFormat = this.FileFormat
            };

            InvokeServiceMethod(delegate (IQueryMonitorService svc)
            {
                var queryResponse = svc.ExecuteQuery(request);

                // *the cmdlet don't have any connection to the UI ServiceRunner*
                if(queryResponse?.Success == false)
                {
                    // Only an explicit Success of false throws here, and the message carries the
                    // service's error text.
                    throw new InvalidOperationException($"Query has failed with error: '{queryResponse.Error}'");
                }

                // checking if the file which used by the QueryManager exists
                if (!File.Exists(queryResponse.DataFilePath))
                {
                    // Fails when the service reports success but no file exists at the reported
                    // path.
                    throw new InvalidOperationException($"Query has failed with error: 'The file {queryResponse.DataFilePath} doesn't exists'");
                }

                // copying it to the desired folder from the user
                var fileName = Path.GetFileName(queryResponse.DataFilePath);
                // The copy keeps the service's file name. For example, DataFilePath C:\Temp\q1.csv
                // with OutputFolder D:\Out gives D:\Out\q1.csv.
                var targetFile = Path.Combine(OutputFolder, fileName);
                // Overwrite is true, so a same-named file already in the output folder is
                // replaced. Because the delete comes after the copy, a failed copy leaves the
                // original file in place.
                File.Copy(queryResponse.DataFilePath, targetFile, true);

                // deleting the original file from temp folder
                File.Delete(queryResponse.DataFilePath);

                // setting the new path on the response
                queryResponse.DataFilePath = targetFile;

                // creating the TypedResponse
                var result = new ExportQueryResult(queryResponse);

                // Written after DataFilePath is reassigned, so FullFilePath points at the copy in
                // the output folder.
                WriteObject(result);
            }
            );
        }

        protected override void WriteSuccessMessage()
        {
            
        }
    }
}
