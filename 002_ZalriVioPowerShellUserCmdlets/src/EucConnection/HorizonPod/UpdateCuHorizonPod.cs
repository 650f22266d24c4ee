/*
 * Updates an existing Horizon pod by copying the bound cmdlet parameters into an
 * UpdateHorizonPodRequest and sending it to the EUC connection service, blocking on the returned
 * task.
 */
using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection.HorizonPod
{
    [Cmdlet(VerbsData.Update, "CUHorizonPod")]
    public class UpdateCuHorizonPod : ZalriVioPSCmdlet
    {
        /// <summary>
        /// Only Id is required; for example, Update-CUHorizonPod pod1 -SiteName East sends Id pod1
        /// and SiteName East, with Credentials, DataCollectorNames and FailoverList left null.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1)]
        public string Id { get; set; }
 
        [Parameter(Mandatory = false, Position = 2)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = false, Position = 3)]
        public string Credentials { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public List<string> DataCollectorNames { get; set; }

        [Parameter(Mandatory = false, Position = 5)]
        public List<string> FailoverList { get; set; }

        protected override void ProcessRecord()
        {
            // The service object is cast to IEucConnectionService; if it does not implement that
            // interface, the cast throws InvalidCastException inside the lambda.
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                // Unlike the Obvinex update, no proxy is carried; the task is awaited
                // synchronously and nothing is written on success.
                var updateConnectionRequest = new UpdateHorizonPodRequest
                {
                    Id = this.Id,
                    SiteName = this.SiteName,
                    Credentials = this.Credentials,
                    DataCollectorNames = DataCollectorNames,
                    FailoverList = FailoverList
                };

                ((IEucConnectionService)svc).UpdateHorizonPod(updateConnectionRequest).GetAwaiter().GetResult();
            });
        }

        /// <summary>
        /// Empty override, so this hook adds no output of its own.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
