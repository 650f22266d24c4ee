/*
 * Builds StreamingSchemaClient instances for the ServiceClientFactory base, which handles caching,
 * JWT, organization id and proxy changes. It differs from its siblings only in passing the address
 * as a string.
 */
using System;
using System.Net;
using ZalriVio.StreamingSchema.Clients;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class StreamingServiceClientFactory : ServiceClientFactory<IStreamingSchemaClient, StreamingSchemaClient>
    {
        public StreamingServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override StreamingSchemaClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            // This client is constructed from the address text, so the Uri is turned back into a
            // string.
            return new StreamingSchemaClient(address.ToString(), proxy);
        }
    }
}
