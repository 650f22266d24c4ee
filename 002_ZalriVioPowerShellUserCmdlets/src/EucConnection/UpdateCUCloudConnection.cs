/*
 * Sends the service an UpdateCloudConnectionRequest built from the subscription key and any
 * supplied settings. Unlike Add-CUCloudConnection, it runs no credential validation and carries no
 * connection type, tenant or identity type.
 */
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;
using Contract = ZalriVio.PowerShell.Common.Contract;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsData.Update, "CUCloudConnection")]
    public class UpdateCUCloudConnection : SecuredZalriVioPSCmdlet
    {
        /// <summary>
        /// Identifies the connection to change, and it is the only mandatory parameter.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1)]
        public string Subscription { get; set; }

        [Parameter(Mandatory = false, Position = 2)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = false, Position = 3)]
        public string[] Credentials { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public ProxySettings Proxy { get; set; }

        [Parameter(Mandatory = false, Position = 5)]
        public string[] DataCollectorNames { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // Omitted optional parameters enter the request as null, whereas passing an empty
                // array sends an empty array, which is a distinct value.
                var request = new UpdateCloudConnectionRequest
                {
                    Subscription = Subscription,
                    SiteName = SiteName,
                    Credentials = Credentials,
                    Proxy = Proxy,
                    DataCollectorNames = DataCollectorNames,
                };

                svc.UpdateCloudConnection(request);
            });
        }

        /// <summary>
        /// Empty override, so a successful update writes nothing from this class.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
