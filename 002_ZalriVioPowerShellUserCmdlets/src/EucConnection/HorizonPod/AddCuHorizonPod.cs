/*
 * Adds a Horizon pod through a PowerShell cmdlet. ProcessRecord copies the bound parameters into
 * an AddHorizonPodRequest and passes it to the service object that the inherited
 * InvokeServiceMethod supplies. It waits synchronously on the returned task and writes the result
 * to the pipeline. WriteSuccessMessage is left empty, so the written result is the cmdlet's only
 * output.
 */
using ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod;
using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Contract.EucConnection;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection.HorizonPod
{
    [Cmdlet(VerbsCommon.Add, "CUHorizonPod")]
    public class AddCuHorizonPod : ZalriVioPSCmdlet
    {
        #region Parameters
        /// <summary>
        /// The caller supplies the pod's Id. Positions start at 1, so "Add-CUHorizonPod a b" binds
        /// a to Id and b to PodName.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1)]
        public string Id { get; set; }
        [Parameter(Mandatory = true, Position = 2)]
        public string PodName { get; set; }
        [Parameter(Mandatory = false, Position = 3)]
        public string SiteName { get; set; }
        [Parameter(Mandatory = true, Position = 4)]
        public string Credentials { get; set; }
        [Parameter(Mandatory = false, Position = 5)]
        public List<string> DataCollectorNames { get; set; }
        [Parameter(Mandatory = false, Position = 6)]
        public List<string> FailoverList { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            // The optional SiteName, DataCollectorNames and FailoverList are passed as null when
            // omitted.
            var con = new AddHorizonPodRequest
            {
                Id = this.Id,
                PodName = this.PodName,
                SiteName = this.SiteName,
                Credentials = this.Credentials,
                DataCollectorNames = this.DataCollectorNames,
                FailoverList = this.FailoverList
            };

            InvokeServiceMethod(s =>
            {
                // GetAwaiter().GetResult() blocks until the task ends and rethrows its original
                // exception unwrapped.
                var addedConnection = s.AddHorizonPod(con).GetAwaiter().GetResult();
                this.WriteObject(addedConnection);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
