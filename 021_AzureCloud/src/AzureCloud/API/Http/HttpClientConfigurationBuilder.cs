using System;
using System.Collections.Generic;
using System.Net.Http;

namespace AzureCloud.API.Http
{
    /// <summary>
    /// The set-up of one named <see cref="HttpClient"/>: its primary message handler, the delegating
    /// handlers in front of it (first in the list runs first) and the settings of the client itself.
    /// </summary>
    public class HttpClientConfigurationBuilder
    {
        private Func<HttpMessageHandler> _primaryHandler = () => new HttpClientHandler();
        private readonly List<Func<DelegatingHandler>> _delegatingHandlers = new List<Func<DelegatingHandler>>();
        private readonly List<Action<HttpClient>> _clientSettings = new List<Action<HttpClient>>();

        public HttpClientConfigurationBuilder ConfigurePrimaryMessageHandler(Func<HttpMessageHandler> primaryHandler)
        {
            _primaryHandler = primaryHandler;
            return this;
        }

        public HttpClientConfigurationBuilder ConfigureHttpClient(Action<HttpClient> configure)
        {
            _clientSettings.Add(configure);
            return this;
        }

        public HttpClientConfigurationBuilder AddDelegatingHandler(Func<DelegatingHandler> handler)
        {
            _delegatingHandlers.Add(handler);
            return this;
        }

        public HttpClientConfigurationBuilder InsertDelegatingHandler(int index, Func<DelegatingHandler> handler)
        {
            _delegatingHandlers.Insert(index, handler);
            return this;
        }

        internal HttpMessageHandler BuildHandler()
        {
            HttpMessageHandler handler = _primaryHandler();
            for (int i = _delegatingHandlers.Count - 1; i >= 0; i--)
            {
                var outer = _delegatingHandlers[i]();
                outer.InnerHandler = handler;
                handler = outer;
            }
            return handler;
        }

        internal void ConfigureClient(HttpClient client)
        {
            foreach (var configure in _clientSettings)
                configure(client);
        }
    }
}
