/*
 * Fetches EUC sync configurations from the built-in sync service and writes them to the pipeline.
 * ObjectGuid is optional and is passed to GetEucSyncConfigs exactly as bound, including null when
 * it is omitted.
 */
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.BuiltInSync
{
    [Cmdlet(VerbsCommon.Get, "EUCSyncConfig")]
    public class GetEUCSyncConfig : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string ObjectGuid { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                var result = ((IBuiltInSyncService)svc).GetEucSyncConfigs(ObjectGuid);
                // The result is written as one object, so a collection is passed down the pipeline
                // whole rather than item by item.
                this.WriteObject(result);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
