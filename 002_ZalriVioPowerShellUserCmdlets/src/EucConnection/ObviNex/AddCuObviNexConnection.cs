/*
 * Creates an ObviNex connection for a customer: the cmdlet builds an AddObviNexConnectionRequest
 * from its parameters, blocks on the service call and writes the returned response object to the
 * pipeline.
 */
using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection.ObviNex
{
    [Cmdlet(VerbsCommon.Add, "CUObviNex")]
    public class AddCuObviNexConnection : ZalriVioPSCmdlet
    {
        /// <summary>
        /// CustomerId, Credentials and DataCollectorNames are mandatory, so PowerShell prompts for
        /// them when they are missing; SiteName and Proxy may stay null.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1)]
        public string CustomerId { get; set; }

        [Parameter(Mandatory = false, Position = 2)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = true, Position = 3)]
        public string Credentials { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public ProxySettings Proxy { get; set; }

        [Parameter(Mandatory = true, Position = 5)]
        public List<string> DataCollectorNames { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                var addConnectionRequest = new AddObviNexConnectionRequest()
                {
                    CustomerId = this.CustomerId,
                    SiteName = this.SiteName,
                    Credentials = this.Credentials,
                    Proxy = this.Proxy,
                    DataCollectorNames = DataCollectorNames
                };

                // GetResult blocks until the task completes and rethrows a failure directly rather
                // than wrapped in an AggregateException, so WriteObject runs only on success.
                AddObviNexConnectionResponse response = ((IEucConnectionService)svc).AddObviNexConnection(addConnectionRequest).GetAwaiter().GetResult();
                WriteObject(response);
            });
        }

        /// <summary>
        /// Empty override; the response object is the only output.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
