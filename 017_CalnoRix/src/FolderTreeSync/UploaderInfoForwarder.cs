/*
 * Exposes a WCF service that passes each UploaderInfo request to the wrapped IUploaderInfo. One
 * instance serves all calls concurrently, with no synchronization context, so the wrapped object
 * must tolerate parallel calls.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace FolderTreeSync
{
  [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
  class UploaderInfoForwarder : IUploaderInfo
  {
    IUploaderInfo uploaderInfo;
    public UploaderInfoForwarder(IUploaderInfo uploaderInfo)
    {
      this.uploaderInfo = uploaderInfo;
    }

    public UploaderInfo UploaderInfo()
    {
      return uploaderInfo.UploaderInfo();
    }
  }
}
