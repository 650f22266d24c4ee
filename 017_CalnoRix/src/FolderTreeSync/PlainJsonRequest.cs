/*
 * Internal request type that adds nothing to the fields inherited from BaseJsonRequest.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace FolderTreeSync
{
  internal class PlainJsonRequest : BaseJsonRequest
  {
    public PlainJsonRequest()
    {
    }
  }
}
