/*
 * Lighter client extension that signs and checks session headers with the shared simpleToken. It
 * does no body encryption, no throttling and no token hand-off to results. Incoming replies must
 * carry a header with no positive error code and a signature that verifies against the RSA key
 * from the base class.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Security.Cryptography;
using System.Web.Services.Description;
using System.Web.Services.Configuration;
using CalnoRix.Security.Sessions;
using System.Text.RegularExpressions;
using CalnoRix.Common;

namespace CalnoRix.WebServices
{
    public class SimpleClientSoapExtension : ClientSoapExtensionBase
    {
        public SimpleClientSoapExtension()
            : base()
        {
        }

        public override object GetInitializer(Type serviceType)
        {
            return base.GetInitializer(serviceType);
        }

        protected override void ProcessOutgoingMessage(XmlDocument doc, SoapMessage message)
        {
            SoapEnvelope soapEnv = new SoapEnvelope(doc, false);

            // A static token shared by every instance, instead of one taken from
            // ClientSessionFactory.
            SecurityToken token = SoapExtensionBase.simpleToken;

            SessionHeaderInfo header = CreateSessionHeaderInfo(token);
            // CompressionOptions is not set here, so the header keeps its default for that field.
            header.SessionId = ClientSessionFactory.SessionId.ToString();

            // Signatur latest timestamp + original request body content
            byte[] data = Encoding.Unicode.GetBytes(header.TimeStamp.ToString() + soapEnv.BodyXml);
            header.Signature = token.ComputeHash(data);

            soapEnv.WriteSessionHeader(header);
        }

        /// <summary>
        /// Formats the message only when Verbose logging is enabled, so callers pay for
        /// String.Format only then.
        /// </summary>
        private void LogMessage(String msg, params object[] args)
        {
            if (log.Logger.IsEnabledFor(log4net.Core.Level.Verbose))
            {
                log.Logger.Log(null, log4net.Core.Level.Verbose, String.Format(msg, args), null);
            }
        }

        protected override void ProcessIncomingMessage(XmlDocument doc, SoapMessage message)
        {
            SoapEnvelope soapEnv = new SoapEnvelope(doc, false);
            SessionHeaderInfo header = soapEnv.ReadSessionHeader();

            if (header == null)
            {
                log.ErrorFormat("Security header was missing. Message Url:{0}", message.Url);
                throw CreateSoapException("Security header was not found.", message);
            }

            // A zero or negative code passes, and a reply without an error goes on to signature
            // checking.
            if (header.ErrorCode > 0)
            {
                // The placeholders are numbered out of order: {0} is the header XML, {1} the URL
                // and {2} the code.
                log.ErrorFormat("Server returned internal error code {2}. Message Url:{1}\r\n Header xml node:\r\n{0}", soapEnv.SessionHeaderXml, message.Url, (int)header.ErrorCode);
                throw new InvalidTokenException((int)header.ErrorCode, header.TokenId);
            }

            SecurityToken token = SoapExtensionBase.simpleToken;

            // Validate Signature latest timestamp + original request body content
            byte[] data = Encoding.Unicode.GetBytes(header.TimeStamp.ToString() + soapEnv.BodyXml);
            byte[] hash = token.ComputeHash(data);
            using (RSACryptoServiceProvider provider = GetRSAProvider())
            {
                if (!provider.VerifyHash(hash, CryptoConfig.MapNameToOID(SecurityToken.HashName), header.Signature))
                {
                    log.ErrorFormat("Validation failed. Message Url:{1}\r\n Header xml node:\r\n{0}", soapEnv.SessionHeaderXml, message.Url);
                    throw CreateSoapException(
                       "Server signature failed validation.", message);
                }
            }
        }
        /// <summary>
        /// Converts only line feeds that are not already preceded by a carriage return, so existing
        /// CRLF pairs stay as they are. For example, a\nb\r\nc becomes a\r\nb\r\nc. Null and empty
        /// input are returned as given.
        /// </summary>
        public static string LF2CRLF(string value)
        {
            if(String.IsNullOrEmpty(value))
            {
               return value;
            }
            Regex r = new Regex("(?<!\r)\n");
            return r.Replace(value, "\r\n");
        }
    }
}
