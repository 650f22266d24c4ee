/*
 * Subclasses cuFileSystemProviderBase for a machine record and adds no members, so all behaviour
 * is inherited from the base class.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using System.Windows.Forms;
using Dashboards.Shared;

namespace CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions
{
    public class cuFileSystemProvider : cuFileSystemProviderBase
    {
        /// <summary>
        /// The parameters arrive as factory, machine, descriptor, but the base takes factory,
        /// descriptor, machine, so they are reordered here.
        /// </summary>
        public cuFileSystemProvider(FileSystemProviderFactory factory, paMachineRecord machine,
            ProviderDescriptor ProviderDescriptor)
            : base(factory, ProviderDescriptor, machine)
        {

        }
    }
}
