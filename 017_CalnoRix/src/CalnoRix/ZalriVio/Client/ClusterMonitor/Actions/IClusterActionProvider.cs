using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// The cluster's actions: composes actions for subjects across the nodes, runs them
    /// synchronously or in the background, sends messages to running ones, and starts on this
    /// node the actions other nodes hand it.
    /// </summary>
    public interface IClusterActionProvider : IClusterComponent, IClusterControllerComponent
    {
        List<Instruction> GetInstructions(string tableName);

        string GetAtomicTable(Instruction inst);

        IEnumerable<SubjectActionList> CreateAction(CreateActionRequest request);

        ExecuteSendMessageStatus ExecuteSendMessage(CreateMessageRequest request);

        ExecuteActionStatus ExecuteAction(CreateActionRequest request);

        AsyncExecuteActionStatus ExecuteActionAsync(CreateActionRequest request, IActionExecutionHandler executionHandler = null);

        ExecuteActionResponse[] StartActions(ExecuteActionRequest[] requests);

        ExecuteActionResponse[] SendMessages(CreateMessageRequest requests);

        CreatedActionDescriptor CreateAtomicAction(paRecord record, ActionRequestContext context);
    }
}
