/*
 * Implements IMasterService locally, with no remote call. It always reports success and master
 * status, and describes the identifier given at construction. GetMasterStatus gives the same
 * answer, and NotifierCheckout does nothing.
 */
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.MasterService.Contracts;

namespace CalnoRix.ZalriVio.Client.MasterService
{
  public class MasterServiceDualClientWrapper : IMasterService
  {
    private readonly MasterIdentifier _notifierDescription;

    public MasterServiceDualClientWrapper(MasterIdentifier identifier)
    {
      _notifierDescription = identifier;
    }

    #region ImasterService Methods


    /// <summary>
    /// Ignores the request. The descriptor takes its ClientId from CallerId.ToString(), and the
    /// monitor flag and description from the stored identifier.
    /// </summary>
    public CheckMasterStatusResponse CheckMasterStatus(CheckMasterStatusRequest request)
    {
      var response = new CheckMasterStatusResponse() { IsMaster = true };
      response.IsSuccess = true;
      response.NotifierDescriptor = new MasterDescriptor()
      {
        ClientId = _notifierDescription.CallerId.ToString(),
        IsMonitor = _notifierDescription.IsMonitor,
        NotifierDescription = _notifierDescription.NotifierDescription
      };
      return response;
    }

    public CheckMasterStatusResponse GetMasterStatus(CheckMasterStatusRequest request)
    {
      return CheckMasterStatus(request);
    }

    public void NotifierCheckout(CheckMasterStatusRequest request)
    {
      // do nothing
    }
    #endregion
  }
}
