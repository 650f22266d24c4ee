/*
 * Builds a connection for each server by placing an authenticated HTTP connection, which gets its
 * own token provider, under a scoring wrapper that tracks failures. All token providers share the
 * one token service, so UpdateCredentials updates the service every provider uses. Configuration
 * is read once in the constructor, and the deserializer and token provider come from virtual
 * methods so subclasses can substitute them.
 */
using System;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using System.Threading.Tasks;


namespace ZalriVio.Horizon.API.DaevreMex
{
    public class ConnectionFactory : IConnectionFactory
    {
        protected readonly ITokenService _tokenService;
        protected readonly IHttpClientFactory _httpClientFactory;
        protected readonly DataCollectorConfiguration _config;
        
        public ConnectionFactory(ITokenService tokenService, IConfigurationProvider configurationProvider,
            IHttpClientFactory httpClientFactory)
        {
            _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
            _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            _config = configurationProvider.GetCollectorConfiguration();
        }
        
        public IConnection CreateConnection(string server)
        {
            // MaxFailures and FaultyPeriod, in seconds, configure the scoring wrapper, and the
            // same FaultyPeriod is also given to each token provider.
            return new ScoredConnection(
                new AuthenticatedConnection(server, GetTokenProvider(server), 
                    _httpClientFactory, GetDeserializer(), _config.IgnoreSslErrors, _config.QueryCreatePageSize), 
                    _config.MaxFailures, TimeSpan.FromSeconds(_config.FaultyPeriod));
        }

        protected virtual IDeserializer GetDeserializer()
        {
            return new JsonDeserializer();
        }

        public Task<bool> UpdateCredentials(ConnectionCredentials credentials)
        {
            return _tokenService.UpdateCredentials(credentials);
        }
        
        protected virtual ITokenProvider GetTokenProvider(string server)
        {
            return new TokenProvider(_tokenService, new TokenValidator(), server,
                TimeSpan.FromSeconds(_config.FaultyPeriod));
        }
    }
}
