/*
 * Updates one EUC sync connection, identified by the mandatory ObjectGuid. It copies the optional
 * settings into a SetEucSyncConfigRequest and passes that request to the built-in sync service.
 * The success message is written only after SetEucSyncConfig returns, so an exception from the
 * service skips it.
 */
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.BuiltInSync
{
    [Cmdlet(VerbsCommon.Set, "EUCSyncConfig")]
    public class SetEUCSyncConfig : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string ObjectGuid { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public bool? Enabled { get; set; }

        /// <summary>
        /// ValidateRange rejects bound values below 5 during parameter binding, before
        /// ProcessRecord runs; for example, -Interval 4 fails. An omitted value is never bound, so
        /// it stays null and is not range-checked.
        /// </summary>
        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        [AllowNull]
        [ValidateRange(5, int.MaxValue)]
        public int? Interval { get; set; }

        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public bool? IncludeExistingComputers { get; set; }

        /// <summary>
        /// The same rule applies here with a lower bound of 1, so -DeleteWhenNotAvailableMoreThan 0
        /// is refused during binding.
        /// </summary>
        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        [AllowNull]
        [ValidateRange(1, int.MaxValue)]
        public int? DeleteWhenNotAvailableMoreThan { get; set; }

        protected override void ProcessRecord()
        {
            // Settings that were not supplied are sent to the service as null.
            var request = new SetEucSyncConfigRequest()
            {
                ObjectGuid = ObjectGuid,
                Enabled = Enabled,
                Interval = Interval,
                IncludeExistingComputers = IncludeExistingComputers,
                DeleteWhenNotAvailableMoreThan = DeleteWhenNotAvailableMoreThan,
            };

            InvokeServiceMethod((IConfigurationService svc) =>
            {
                ((IBuiltInSyncService)svc).SetEucSyncConfig(request);
                string message = "The connection has been updated successfully.";
                this.WriteObject(message);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
