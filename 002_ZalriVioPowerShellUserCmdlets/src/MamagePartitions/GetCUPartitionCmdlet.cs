/*
 * Lists partitions through the partition management service. NodeId and ItemType are both optional
 * and are passed on as given. Each returned partition is written as a PSObject with six default
 * display properties. A null result or a null Partitions list produces a message instead.
 */
using ZalriVio.PowerShell.Common;
using System;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Cmdlets.MamagePartitions
{
    [Cmdlet(VerbsCommon.Get, "CUPartitions")]
    public class GetCUPartitionCmdlet : ZalriVioPSCmdlet
    {
        #region "Params"
       
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string NodeId { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string ItemType { get; set; }

        #endregion


        protected override void ProcessRecord()
        {
            InvokeServiceMethod(delegate (IManagePartitionsService svc)
            {
                // Either value may be null when its parameter is omitted.
                var nodeId = this.NodeId;
                var itemType = this.ItemType;

                var result = svc.GetPartitionToRecord(nodeId, itemType);

                // The null-conditional check covers a null result as well as a null list. A
                // non-null but empty list writes nothing at all, not even the message.
                if (result?.Partitions != null)
                {
                    var properties = new[] { "Name","RecordId","PartitionId","Status","Type","NodeId" };
                    result.Partitions.ForEach(i =>
                    {
                        PSObject obj = SetDefaultProperties(i, properties);
                        WriteObject(obj);
                    });
                }else
                {
                    WriteObject("No partitions found with requested parameters.");
                }
            }
            );

        }
    }
}
