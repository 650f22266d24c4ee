/*
 * Factory contract for building IWebSocketChannel instances.
 */
namespace ZalriVio.WebSocket
{
    using System;
    using System.Collections.Generic;
    using System.Net;

    public interface ISocketChannelCreator
    {
        /// <summary>
        /// The url, id, message creator, proxy, auth schemes and throttle are required. The token,
        /// reporter and certificate-validation flag default to null, null and false.
        /// </summary>
        IWebSocketChannel CreateChannel(
            string url, 
            string id, 
            IMessageCreator<string> messageCreator,
            WebProxy proxy, 
            AuthenticationSchemes authSchemes,
            int throttle,
            string token = null,
            Action<string, string, IEnumerable<Tuple<string, object>>> reporter = null,
            bool ignoreServerCertificateValidation = false);
    }
}
