/*
 * Looks up the limit configured for one column of one table and writes it to the pipeline. Both
 * names are mandatory and go into a single request. When the service reports that the column does
 * not exist, a plain message string is written instead of the result object. Otherwise the
 * response is wrapped so that default display shows only the table, the column and the limit.
 */
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "ColumnLimitConfig")]
    public class GetColumnLimitConfig : ZalriVioPSCmdlet
    {
        [Parameter(
            Mandatory = true,
            Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public string TableName { get; set; }

        [Parameter(
            Mandatory = true,
            Position = 2,
            ValueFromPipelineByPropertyName = true)]
        public string ColumnName { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(
                svc =>
                {
                    var request = new GetColumnLimitConfigRequest
                    {
                        TableName = TableName,
                        ColumnName = ColumnName
                    };

                    var response = svc.GetColumnLimitConfig(request);
                    // A missing column is not an error here. The cmdlet writes a text message and
                    // returns without a terminating error, so a caller must check what type of
                    // object it received.
                    if (!response.Exist)
                    {
                        WriteObject(string.Format("No such column in ZalriVio schema table {0} column {1}", request.TableName, request.ColumnName));
                        return;
                    }

                    // Only these properties appear in default formatting. Any other properties of
                    // the response stay on the object.
                    var defaultProperties = new[]
                        {
                        "TableName",
                        "ColumnName",
                        "Limit"
                    };

                        var obj = SetDefaultProperties(response, defaultProperties);
                        WriteObject(obj);
                    });
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject(string.Format("Retrieved Column {0} - {1} data successfully", TableName, ColumnName));
        }
    }
}
