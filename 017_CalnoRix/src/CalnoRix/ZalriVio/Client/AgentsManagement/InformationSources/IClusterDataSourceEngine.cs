/*
 * Holds a tree filter that can be applied and read back. It also disconnects, asynchronously, the
 * computer whose id is given when its tree item is removed.
 */
using CalnoRix.ZalriVio.Client.Records.Folders;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public interface IClusterDataSourceEngine
    {
        void ApplyTreeFilter(ITreeFilter filter);
        ITreeFilter GetTreeFilter();
        Task DisconnectOnTreeItemRemoved(Guid compId);
    }
}
