using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace AzureCloud.API.Http
{
    /// <summary>
    /// Collects the set-up of the named <see cref="HttpClient"/>s (handlers and client settings) and
    /// builds the <see cref="IHttpClientFactory"/> that creates them.
    /// </summary>
    public class HttpClientFactoryBuilder
    {
        private readonly Dictionary<string, HttpClientConfigurationBuilder> _namedClients = new Dictionary<string, HttpClientConfigurationBuilder>();

        /// <summary>
        /// Adds (or starts over) the set-up of the client of this name.
        /// </summary>
        public HttpClientConfigurationBuilder AddNamedClient(string clientName)
        {
            var builder = new HttpClientConfigurationBuilder();
            _namedClients[clientName] = builder;
            return builder;
        }

        /// <summary>
        /// The set-up of a client added before, to change it further.
        /// </summary>
        public HttpClientConfigurationBuilder GetNamedClientBuilder(string clientName)
        {
            return _namedClients[clientName];
        }

        public IHttpClientFactory Build()
        {
            return new HttpClientFactory(_namedClients.ToDictionary(c => c.Key, c => new Lazy<HttpMessageHandler>(c.Value.BuildHandler)), _namedClients);
        }

        /// <summary>
        /// Each name's handler chain is built once and shared by the clients created for it, so
        /// disposing a client leaves the chain (and its shared handlers) in place.
        /// </summary>
        private sealed class HttpClientFactory : IHttpClientFactory
        {
            private readonly Dictionary<string, Lazy<HttpMessageHandler>> _handlers;
            private readonly Dictionary<string, HttpClientConfigurationBuilder> _builders;

            public HttpClientFactory(Dictionary<string, Lazy<HttpMessageHandler>> handlers, Dictionary<string, HttpClientConfigurationBuilder> builders)
            {
                _handlers = handlers;
                _builders = builders;
            }

            public HttpClient Create(string clientName)
            {
                var client = new HttpClient(_handlers[clientName].Value, disposeHandler: false);
                _builders[clientName].ConfigureClient(client);
                return client;
            }

            public HttpClient Create(string clientName, TimeSpan timeout)
            {
                var client = Create(clientName);
                client.Timeout = timeout;
                return client;
            }
        }
    }
}
