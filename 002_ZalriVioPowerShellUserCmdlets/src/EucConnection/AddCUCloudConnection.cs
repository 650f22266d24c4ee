/*
 * Registers Add-CUCloudConnection, which sends the service one AddCloudConnectionRequest built
 * from its parameters for each record. For the Azure type, ProcessRecord first runs the credential
 * check, which may overwrite Credentials, and only then builds the request from the current
 * values. Other types send Credentials as supplied.
 */
using System;
using System.Management.Automation;
using Contract = ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsCommon.Add, "CUCloudConnection")]
    public class AddCUCloudConnection : SecuredZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public CloudConnectionType Type { get; set; }

        [Parameter(Mandatory = true, Position = 2)]
        public string TenantId { get; set; }

        [Parameter(Mandatory = false, Position = 3)]
        public string[] Subscriptions { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = false, Position = 5)]
        public string[] Credentials { get; set; }

        [Parameter(Mandatory = false, Position = 6)]
        public ProxySettings Proxy { get; set; }

        [Parameter(Mandatory = true, Position = 7)]
        public string[] DataCollectorNames { get; set; }

        /// <summary>
        /// Declared Position 9 while EnableAvd has Position 8, so unnamed arguments bind EnableAvd
        /// eighth and IdentityType ninth.
        /// </summary>
        [Parameter(Mandatory = false, Position = 9)]
        public AzureIdentityType IdentityType { get; set; }

        /// <summary>
        /// Defaults to true when omitted.
        /// </summary>
        [Parameter(Mandatory = false, Position = 8)]
        public bool EnableAvd { get; set; } = true;

        protected override void ProcessRecord()
        {
            if (Type == CloudConnectionType.Azure)
            {
                ValidateAndPrepareAzureCredentials();
            }

            InvokeServiceMethod(svc =>
            {
                var request = new AddCloudConnectionRequest
                {
                    ConnectionType = Type,
                    TenantId = TenantId,
                    Subscriptions = Subscriptions,
                    SiteName = SiteName,
                    Credentials = Credentials,
                    Proxy = Proxy,
                    DataCollectorNames = DataCollectorNames,
                    EnableAvd = EnableAvd,
                    IdentityType = IdentityType
                };

                svc.AddCloudConnection(request);
            });

        }

        /// <summary>
        /// Applies credential rules per identity type and throws ArgumentException before any
        /// service call. SystemAssignedMI discards supplied credentials, UserAssignedMI needs
        /// exactly one, and every other value needs at least one. Example: UserAssignedMI with two
        /// credentials throws, while SystemAssignedMI with two sends an empty array.
        /// </summary>
        private void ValidateAndPrepareAzureCredentials()
        {
            if (IdentityType == AzureIdentityType.SystemAssignedMI)
            {
                Credentials = Array.Empty<string>();
                return;
            }

            if (IdentityType == AzureIdentityType.UserAssignedMI)
            {
                if (Credentials == null || Credentials.Length != 1)
                {
                    throw new ArgumentException("Exactly one credential must be provided for UserAssignedMI IdentityType.");
                }
                return;
            }

            if (Credentials == null || Credentials.Length == 0)
            {
                throw new ArgumentException("At least one credential must be provided for ServicePrincipal IdentityType.");
            }
        }
        /// <summary>
        /// Empty override, so a successful add writes no confirmation object.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
