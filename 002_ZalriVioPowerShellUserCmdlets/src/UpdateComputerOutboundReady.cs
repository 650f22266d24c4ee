/*
 * Sets the outbound-ready flag on one computer, found by name in the Computers table, using the
 * batch mechanism of the base class. With -Batch the request is only appended. Otherwise it runs
 * at once without a confirmation prompt and writes the success message when the batch returns
 * items and none of them failed.
 */
using System;
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Set, "CUComputerOutboundReady")]
    public class UpdateComputerOutboundReady : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        [Alias("ADComputerName")]
        public string Name { get; set; }

        /// <summary>
        /// This is a mandatory bool rather than a switch, so true or false must always be stated
        /// explicitly.
        /// </summary>
        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public bool OutboundReady { get; set; }

        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        protected override void ProcessRecord()
        {
            RunCommand(
                Batch,
                r => r.ComputerOutboundReady.Add(new UpdateOutboundReadyRequest
                {
                    Object = new ObjectDescriptor
                    {
                        Table = "Computers",
                        NameOrPath = Name
                    },
                    OutboundReady = OutboundReady
                }));
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject($"OutboundReady flag for machine '{Name}' was updated successfully");
        }
    }
}
