/*
 * Fetches folder details from the service and writes each folder to the pipeline, with default
 * display limited to name, path, type, the exclude settings and id. A null list produces no output
 * and no error. The cmdlet takes no parameters and writes no success message.
 */
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "CUFolders")]
    public class ListFolders : ZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod(
                svc =>
                {
                    var response = svc.GetFolderDetails();

                    if (response.List == null)
                        return;

                    var defaultProperties = new[]
                        {
                        "Name",
                        "Path",
                        "FolderType",
                        "ExcludeText",
                        "ExcludeOptions",
                        "Id"
                    };

                    response.List.ForEach(i =>
                    {
                        var obj = SetDefaultProperties(i, defaultProperties);
                        WriteObject(obj);
                    });
                });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
