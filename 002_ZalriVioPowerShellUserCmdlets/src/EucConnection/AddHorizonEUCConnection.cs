/*
 * Registers a cmdlet that copies Horizon connection settings from its parameters into one
 * AddEucConnectionRequest and hands it to the service's AddHorizonEucConnection, with no local
 * validation. With verb Add and noun AddHorizonEUCConnection, the command is invoked as
 * Add-AddHorizonEUCConnection.
 */
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsCommon.Add, "AddHorizonEUCConnection")]
    public class AddHorizonEUCConnection : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public string ConnectionName { get; set; }

        [Parameter(Mandatory = true, Position = 2)]
        public string ServerName { get; set; }

        /// <summary>
        /// A single string here, unlike the string array Add-CUCloudConnection takes.
        /// </summary>
        [Parameter(Mandatory = true, Position = 3)]
        public string Credentials { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = false, Position = 5)]
        public string[] DataCollectorNames { get; set; }

        /// <summary>
        /// Optional, and passed to the request as null when omitted, as are SiteName and
        /// DataCollectorNames.
        /// </summary>
        [Parameter(Mandatory = false, Position = 6)]
        public string[] FailoverList { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                var request = new AddEucConnectionRequest
                {
                    ConnectionName = ConnectionName,
                    ServerName = ServerName,
                    Credentials = Credentials,
                    SiteName = SiteName,
                    DataCollectorNames = DataCollectorNames,
                    FailoverList = FailoverList
                };

                svc.AddHorizonEucConnection(request);
            });
        }

        /// <summary>
        /// Empty override, so success adds no confirmation object.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
