/*
 * Connection factory variant that supplies a BasicTokenProvider per server and a UagDeserializer
 * in place of the base choices, reusing the base token service.
 */
using ZalriVio.Horizon.API.Interfaces;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class UagConnectionFactory : ConnectionFactory
    {
        public UagConnectionFactory(ITokenService tokenService, IConfigurationProvider configurationProvider, IHttpClientFactory httpClientFactory)
            : base(tokenService, configurationProvider, httpClientFactory)
        {
        }

        protected override ITokenProvider GetTokenProvider(string server)
        {
            // A new provider is created on each call, bound to the given server name.
            return new BasicTokenProvider(_tokenService, server);
        }

        protected override IDeserializer GetDeserializer()
        {
            return new UagDeserializer();
        }
    }
}
