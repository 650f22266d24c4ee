/*
 * Substitutes a throttling stream into the SOAP extension chain when throttling is enabled.
 */
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.IO;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    public class ThrottleSoapExtension : CalnoRix.WebServices.ClientSessionSoapExtension
    {
        public ThrottleSoapExtension()
        {
        }

        /// <summary>
        /// ChainStream override
        /// </summary>
        public override Stream ChainStream(Stream stream)
        {
            // When disabled the original stream passes through unchanged; otherwise the original
            // is kept in systemStream and the runtime writes to the throttling stream.
            if (!IsEnabled())
                return stream;

            systemStream = stream;

            proxyStream = ThrottlingStreamFactory.Factory.CreateThrottlingStream();

            return proxyStream;
        }
    }
}
