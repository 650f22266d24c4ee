/*
 * Contract for adding operations from action arguments or from an instruction id with records, and
 * for running an action that arrives from a remote source.
 */
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Store.Domain;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Instructions.SBA;
using ActionArgs = global::ZalriVio.ClusterMonitor.ActionArgs;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public interface IActionsManager
    {
        Operation AddOperation(ActionArgs actionArgs);

        void RunActionFromRemote(ActionArgs args, paAction action);
        /// <summary>
        /// arguments and actionparams default to null, and isRemoted defaults to false.
        /// </summary>
        Operation AddOperation(string InstructionId, ICollection<paRecord> Records, List<SBAArgumentDescriptor> arguments = null, SbaActionParameters actionparams = null, bool isRemoted = false, string rootMonitorID = "");

    }
}
