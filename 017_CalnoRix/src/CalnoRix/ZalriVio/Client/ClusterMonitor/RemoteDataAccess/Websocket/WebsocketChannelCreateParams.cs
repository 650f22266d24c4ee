/*
 * Exposes one shared settings instance each for default and COP, created once at type
 * initialization, so every caller gets the same object and a property set by one is seen by all.
 */
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    public static class WebsocketChannelCreateParams
    {
        private static readonly IWebsocketChannelCreateParams _defaultProvider = new WebsocketChannelCreateParamsDefault();
        private static readonly IWebsocketChannelCreateParams _cOPProvider = new WebsocketChannelCreateParamsCOP();

        public static IWebsocketChannelCreateParams Default { get => _defaultProvider; }
        public static IWebsocketChannelCreateParams COP { get => _cOPProvider; }
    }
}
