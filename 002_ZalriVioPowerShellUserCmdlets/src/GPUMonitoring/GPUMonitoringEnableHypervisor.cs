/*
 * Switches GPU monitoring for a whole hypervisor through Set-GPUMonitoring, sending the
 * hypervisor, enable flag and optional token as a GpuMonitoringRequest. Unlike the host-level
 * cmdlet, the call is not awaited here, and the service's response is echoed back.
 */
using ZalriVio.PowerShell.Common.Contract.GPUMonitoring;
using ZalriVio.PowerShell.Common.Helpers;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;
using System.Security.Cryptography;

namespace ZalriVio.PowerShell.User.Cmdlets.GPUMonitoring
{
    [Cmdlet(VerbsCommon.Set, "GPUMonitoring")]
    public class GPUMonitoringEnableHypervisor : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public string Hypervisor { get; set; }

        [Parameter(Mandatory = true, Position = 2)]
        public bool Enable { get; set; }

        /// <summary>
        /// Optional, and sent as null when omitted.
        /// </summary>
        [Parameter(Mandatory = false, Position = 3)]
        public string Token { get; set; }


        protected override void ProcessRecord()
        {
            var request = new GpuMonitoringRequest
            {
                Hypervisor = Hypervisor,
                Enable = Enable,
                Token = Token
            };

            InvokeServiceMethod(svc =>
            {
                var response = svc.SetGpuMonitoringConfiguration(request);
                // A null response writes nothing at all. Otherwise the pipeline gets two objects:
                // the fixed message first, then the response.
                if (response != null)
                {
                    var resultMessage = $"The settings have been updated successfully. Current state:";
                    WriteObject(resultMessage);
                    WriteObject(response);
                }
            });
        }

        protected override void WriteSuccessMessage()
        {
            //no-op override here to avoid writing output
        }

    }
}
