/*
 * Sets GPU monitoring for a single hypervisor host through Set-GPUHostMonitoring. ProcessRecord
 * builds a GpuMonitoringHostRequest from the parameters before entering InvokeServiceMethod. It
 * then blocks on the service's asynchronous SetGpuHostMonitoringConfiguration and writes a fixed
 * success string once the call completes.
 */
using ZalriVio.PowerShell.Common.Contract.GPUMonitoring;
using ZalriVio.PowerShell.Common.Helpers;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;
using System.Security.Cryptography;

namespace ZalriVio.PowerShell.User.Cmdlets.GPUMonitoring
{
    [Cmdlet(VerbsCommon.Set, "GPUHostMonitoring")]
    public class GPUHostMonitoring : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public string Hypervisor { get; set; }

        /// <summary>
        /// Mandatory bool rather than a switch, so callers must pass a value such as $true or
        /// $false.
        /// </summary>
        [Parameter(Mandatory = true, Position = 2)]
        public bool Enable { get; set; }

        [Parameter(Mandatory = true, Position = 3)]
        public string HostName { get; set; }

        [Parameter(Mandatory = true, Position = 4)]
        public string IP { get; set; }

        [Parameter(Mandatory = true, Position = 5)]
        public int Port { get; set; }

        [Parameter(Mandatory = true, Position = 6)]
        public string SshCredentials { get; set; }

        [Parameter(Mandatory = false, Position = 7)]
        public string Token { get; set; }

        protected override void ProcessRecord()
        {
            // HostName maps to the request's Host field, and the other names match one to one.
            var request = new GpuMonitoringHostRequest
            {
                Hypervisor = Hypervisor,
                Enable = Enable,
                Host = HostName,
                Port = Port,
                SSHCredentials = SshCredentials,
                IP = IP,
                Token = Token
            };

            InvokeServiceMethod(svc =>
            {
                // GetAwaiter().GetResult() waits synchronously and rethrows the first exception
                // directly rather than wrapped in an AggregateException, so the message below is
                // skipped on failure.
                svc.SetGpuHostMonitoringConfiguration(request).GetAwaiter().GetResult();
                var resultMessage = $"The settings have been updated successfully.";
                WriteObject(resultMessage);

            });
        }

        protected override void WriteSuccessMessage()
        {
            //no-op override here to avoid writing output
        }

    }
}
