/*
 * Runs one partition action per pipeline record against the manage-partitions service obtained
 * through InvokeServiceMethod. The Action string picks Remove, Move or Assign. Remove and Move act
 * on a single record when RecordId is given, and on a whole partition otherwise. Each service call
 * that returns false becomes an InvalidOperationException carrying the service's error text. Only
 * a successful action writes the completion string to the pipeline.
 */
using System;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Cmdlets.MamagePartitions
{
    [Cmdlet(VerbsCommon.Set, "CUPartitions")]
    public class SetCUPartitionsCmdlet : ZalriVioPSCmdlet
    {
        /// <summary>
        /// Matched case-sensitively by the switch below, so "remove" falls to the default branch
        /// and throws.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Action { get; set; }
        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string RecordId { get; set; } = string.Empty;
        /// <summary>
        /// -1 means not given; Remove and Move reject any value of 0 or less, while Assign hands
        /// the value to the service as is.
        /// </summary>
        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public int PartitionId { get; set; } = -1;
        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string TargetNodeId { get; set; } = string.Empty;

        protected override void ProcessRecord()
        {
            // ProcessRecord runs once per pipeline input, so piping several objects that carry
            // these properties issues one action for each object.
            InvokeServiceMethod<IManagePartitionsService>(ExecutePartitionAction);
        }

        private void ExecutePartitionAction(IManagePartitionsService svc)
        {
            string errorMessage = string.Empty;
            switch (Action)
            {
                case "Remove":
                    // RecordId takes precedence: when both RecordId and PartitionId are set, only
                    // the record is removed and PartitionId is ignored.
                    if (!string.IsNullOrWhiteSpace(RecordId))
                    {
                        if (!svc.RemoveRecord(RecordId, out errorMessage))
                        {
                            throw new InvalidOperationException("Remove of recordId = " + RecordId + " has failed. " + errorMessage);
                        }
                    }
                    else
                    {
                        if (PartitionId <= 0)
                        {
                            throw new InvalidOperationException($"PartitionId value is invalid {PartitionId}.");
                        }
                        if (!svc.DeallocatePartition(PartitionId, out errorMessage))
                        {
                            throw new InvalidOperationException($"Deallocation of partitionId = {PartitionId} has failed. {errorMessage}");
                        }
                    }
                    break;
                case "Move":
                    // The target is checked before the choice between record and partition, so a
                    // Move without TargetNodeId fails even when RecordId is valid.
                    if (string.IsNullOrWhiteSpace(TargetNodeId)) { throw new InvalidOperationException("TargetNodeId must be provided for Move action."); }
                    if (!string.IsNullOrWhiteSpace(RecordId))
                    {
                        if (!svc.MoveRecord(RecordId, TargetNodeId, out errorMessage))
                        {
                            throw new InvalidOperationException("Moving of recordId = " + RecordId + " has failed. " + errorMessage);
                        }
                    }
                    else
                    {
                        if (PartitionId <= 0)
                        {
                            throw new InvalidOperationException($"PartitionId value is invalid {PartitionId}.");
                        }
                        if (!svc.MovePartition(PartitionId, TargetNodeId, out errorMessage))
                        {
                            throw new InvalidOperationException($"Moving of partitionId = {PartitionId} has failed. {errorMessage}");
                        }
                    }
                    break;
                case "Assign":
                    // Assign has no local checks: an empty TargetNodeId or the default -1
                    // PartitionId reaches the service, and only a false return from it leads to an
                    // exception.
                    if (!svc.AssignPartition(PartitionId, TargetNodeId, out errorMessage))
                    {
                        throw new InvalidOperationException($"Assigning partitionId = {PartitionId} has failed. {errorMessage}");
                    }
                    break;
                default:
                    throw new InvalidOperationException($"{Action} is not supported yet.");
            }
            // Reached only when the chosen action returned true, because every failure path above
            // throws.
            WriteObject("Command completed successfully.");
        }

        /// <summary>
        /// Empty override; the success text comes from the WriteObject call in
        /// ExecutePartitionAction instead.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
