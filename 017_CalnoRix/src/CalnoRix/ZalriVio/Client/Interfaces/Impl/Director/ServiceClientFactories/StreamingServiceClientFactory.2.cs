/*
 * Creates streaming-schema clients for the ServiceClientFactory base, which caches one and
 * re-creates it on JWT, address or proxy changes.
 */
using System;
using System.Net;
using CalnoRix.Core.Services;
using ZalriVio.StreamingSchema.Clients;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class StreamingServiceClientFactory : ServiceClientFactory<IStreamingSchemaClient, StreamingSchemaClient>
    {
        public StreamingServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
            : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
            
        }

        protected override StreamingSchemaClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            // This client takes its address as a string, so the Uri is converted back with
            // ToString.
            return new StreamingSchemaClient(address.ToString(), proxy);
        }
    }
}
