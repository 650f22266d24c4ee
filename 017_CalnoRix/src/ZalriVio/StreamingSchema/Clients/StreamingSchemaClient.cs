using System.Net;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.StreamingSchema.Contracts;

namespace ZalriVio.StreamingSchema.Clients
{
    /// <summary>
    /// The streaming schema service's protobuf client: each call posts its request to the
    /// service's method of that name.
    /// </summary>
    public class StreamingSchemaClient : BaseProtobufClient, IStreamingSchemaClient
    {
        public StreamingSchemaClient(string serviceUrl, IWebProxy proxy)
            : base(serviceUrl, proxy)
        {
        }

        public Task<ServiceResponse<string>> GetSchemaVersion(GetSchemaVersionRequest request)
        {
            return SendApiCallAsync<GetSchemaVersionRequest, string>(request, "schema/version");
        }

        public Task<ServiceResponse<string>> GetSchema(StreamingSchemaRequest request)
        {
            return SendApiCallAsync<StreamingSchemaRequest, string>(request, "schema/get");
        }
    }
}
