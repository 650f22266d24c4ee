/*
 * File-system provider for a machine record; the constructor passes the machine after the
 * descriptor to the base and adds no behavior.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using Dashboards.Shared;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions
{
  public class cuFileSystemProvider : cuFileSystemProviderBase
  {
    public cuFileSystemProvider(FileSystemProviderFactory factory, paMachineRecord machine, ProviderDescriptor ProviderDescriptor)
      : base(factory, ProviderDescriptor, machine)
    {
    }
  }
}
