/*
 * WCF service contract with three operations that return tags, all SBA descriptors and one SBA
 * execution descriptor. Each operation takes a single request object and returns a matching
 * response type.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Json;
using WebServices.Wcf.Error;
using CalnoRix.ZalriVio.Store.Services;
namespace SBAWeb
{
    [ServiceContract]
    public interface ISbaInternalService
    {
        [OperationContract]
        GetAllTagsResponse GetAllTags(GetAllTagsRequest request);

        [OperationContract]
        GetAllSBADescriptorsResponse GetAllSBADescriptors(GetAllSBADescriptorsRequest request);

        [OperationContract]
        GetSBAExecutionDescriptorResponse GetSBAExecutionDescriptor(GetSBAExecutionDescriptorRequest request);
    }
}
