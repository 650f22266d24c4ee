/*
 * Updates a Horizon EUC connection: the cmdlet's parameters are copied into an
 * UpdateEucConnectionRequest and handed to UpdateHorizonEucConnection on the EUC connection
 * service, with no output written.
 */
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Interfaces;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.EucConnection;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsData.Update, "HorizonEUCConnection")]
    public class UpdateHorizonEUCConnection : ZalriVioPSCmdlet
    {
        /// <summary>
        /// Id is the only mandatory parameter and binds first by position; Credentials comes before
        /// SiteName here, unlike in the other update cmdlets.
        /// </summary>
        [Parameter(
           Mandatory = true,
           Position = 1)]
        public string Id { get; set; }

        [Parameter(
           Mandatory = false,
           Position = 2)]
        public string Credentials { get; set; }

        [Parameter(
           Mandatory = false,
           Position = 3)]
        public string SiteName { get; set; }

        /// <summary>
        /// These are arrays here, where the Horizon pod update takes List&lt;string&gt;; for
        /// example, -DataCollectorNames dc1,dc2 binds a two-element array.
        /// </summary>
        [Parameter(
           Mandatory = false,
           Position = 4)]
        public string[] DataCollectorNames { get; set; }

        [Parameter(
           Mandatory = false,
           Position = 5)]
        public string[] FailoverList { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                // Optional parameters that the caller omits stay null in the request.
                var updateConnectionRequest = new UpdateEucConnectionRequest 
                { 
                    Id = Id,
                    Credentials = Credentials, 
                    SiteName = SiteName,
                    DataCollectorNames = DataCollectorNames,
                    FailoverList = FailoverList
                };

                ((IEucConnectionService)svc).UpdateHorizonEucConnection(updateConnectionRequest);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
