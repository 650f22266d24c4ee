/*
 * Internal file-system provider for a folder record; its constructor only passes factory,
 * descriptor and folder to the base class.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using Dashboards.Shared;
using CalnoRix.ZalriVio.Client.Records;
namespace CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions
{
  internal class HSP : cuFileSystemProviderBase
  {
    public HSP(FileSystemProviderFactory factory, ProviderDescriptor ProviderDescriptor, paFolderRecord folder)
      : base(factory, ProviderDescriptor, folder)
    {
    }
  }
}
