using CalnoRix.ZalriVio.Uploader.DataContracts;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.ClusterUploader
{
    /// <summary>
    /// Service contract for the organization-wide ticket operations of the cluster uploader.
    /// </summary>
    [ServiceContract()]
    public interface IClusterUploaderService
    {
        [OperationContract()]
        PerformOrgTicketOperationResponse PerformOrgTicketOperation(PerformOrgTicketOperationRequest request);
    }
}
