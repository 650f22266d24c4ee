/*
 * Updates an ObviNex connection by ID: its parameters, including an optional proxy, are copied
 * into an UpdateObviNexConnectionRequest and passed to the service, whose task is awaited
 * synchronously with nothing written on success.
 */
using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection.ObviNex
{
    [Cmdlet(VerbsData.Update, "CUObviNex")]
    public class UpdateCuObviNexConnection : ZalriVioPSCmdlet
    {
        /// <summary>
        /// Only Id is mandatory; any optional parameter not supplied is sent as null in the
        /// request.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1)]
        public string Id { get; set; }
 
        [Parameter(Mandatory = false, Position = 2)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = false, Position = 3)]
        public string Credentials { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public ProxySettings Proxy { get; set; }

        [Parameter(Mandatory = false, Position = 5)]
        public List<string> DataCollectorNames { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                // Same shape as the Horizon pod update request, but with Proxy in place of
                // FailoverList.
                var updateConnectionRequest = new UpdateObviNexConnectionRequest
                {
                    Id = this.Id,
                    SiteName = this.SiteName,
                    Credentials = this.Credentials,
                    Proxy = this.Proxy,
                    DataCollectorNames = DataCollectorNames
                };

                ((IEucConnectionService)svc).UpdateObviNexConnection(updateConnectionRequest).GetAwaiter().GetResult();
            });
        }

        /// <summary>
        /// Empty override, so a successful update produces no pipeline output.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
