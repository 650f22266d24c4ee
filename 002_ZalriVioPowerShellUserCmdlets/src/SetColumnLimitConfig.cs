/*
 * Sets a length limit for one column of a schema table through the configuration service. The
 * request is built from the three mandatory parameters and rejected locally when the limit is
 * negative. The service reports whether the table and column exist. If they do not, a message is
 * written; if they do, the request values are shown as a PSObject. WriteSuccessMessage supplies
 * the confirmation text.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Set, "ColumnLimitConfig")]
    public class SetColumnLimitConfig : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string TableName { get; set; }

        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string ColumnName { get; set; }

        [Parameter(Mandatory = true, Position = 3, ValueFromPipelineByPropertyName = true)]
        public int Limit { get; set; }


        protected override void ProcessRecord()
        {
            InvokeServiceMethod(delegate (IConfigurationService svc)
                 {
                     var columnLimitConfigRequest = new SetColumnLimitConfigRequest
                     {
                         TableName = this.TableName,
                         ColumnName = this.ColumnName,
                         Limit = this.Limit
                     };

                     // The check runs inside the delegate, but before the service call, so a
                     // negative value never reaches the service. Zero passes; for example, -1
                     // writes the message and returns.
                     if (Limit < 0)
                     {
                        WriteObject($"Limit cannot be negative.");
                        return;
                     }
                     
                     var response = svc.SetColumnLimitConfig(columnLimitConfigRequest);

                     // Exist false means the table and column pair was not found.
                     if (!response.Exist)
                     {
                        WriteObject($"No such column in ZalriVio schema table {columnLimitConfigRequest.TableName} column {columnLimitConfigRequest.ColumnName}");
                        return;
                     }

                     string[] properties = { "TableName", "ColumnName", "Limit" };
                     // The displayed values come from the request, not from the service response.
                     PSObject obj = SetDefaultProperties(columnLimitConfigRequest, properties);

                    WriteObject(obj);
                 }
            );
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject($"Set Column {TableName} - {ColumnName} Limit to {Limit.ToString()} successfully");

        }
    }
}
