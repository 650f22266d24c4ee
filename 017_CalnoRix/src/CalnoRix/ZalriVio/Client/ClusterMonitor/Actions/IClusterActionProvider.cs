using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// The cluster component that turns instructions into actions on records: the table an
    /// instruction acts on, and the action created for one record.
    /// </summary>
    public interface IClusterActionProvider : IClusterComponent
    {
        string GetAtomicTable(Instruction inst);

        CreatedActionDescriptor CreateAtomicAction(paRecord record, ActionRequestContext context);
    }
}
