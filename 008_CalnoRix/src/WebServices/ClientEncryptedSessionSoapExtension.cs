/*
 * Client-side SOAP extensions that put a signed session header on each outgoing request and check
 * the header on each reply. On send, ClientSessionSoapExtension takes the current token from
 * ClientSessionFactory, checks it against the client's organization requirement, and stores it
 * under the message. It then runs the EncryptBody hook, signs the header timestamp plus the body,
 * writes the header and sleeps for OutgoingThrottling. On receive, it sleeps for
 * IncommingThrottling, rejects missing or error headers, verifies the server signature with the
 * RSA provider from the base class, then runs the DeccryptBody hook. AfterDeserialize hands the
 * stored token to any result implementing IAcceptSecurityToken, and
 * ClientEncryptedSessionSoapExtension fills both hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.Win32;
using CalnoRix.Security.Sessions;

namespace CalnoRix.WebServices
{
    /// <summary>
    /// Fills the two body hooks with real encryption. EncryptBody runs before the header is built,
    /// so the compression options it sets on the envelope are copied into the header.
    /// </summary>
    public class ClientEncryptedSessionSoapExtension : ClientSessionSoapExtension
    {
        public ClientEncryptedSessionSoapExtension()
            : base()
        {
        }

        /// <summary>
        /// Initialized once, when the type is first used, so a later registry change has no effect
        /// until the process restarts.
        /// </summary>
        private readonly static CompressionOptions CompressionOptions = ReadCompressionOptions();

        /// <summary>
        /// Returns 2 unless a per-user preferences key holds a value that converts to ushort and is
        /// a defined CompressionOptions member. For example, a stored 7 that is not a member gives
        /// 2. A failed conversion is logged and also gives 2.
        /// </summary>
        private static CompressionOptions ReadCompressionOptions()
        {
            const ushort defaultValue = 2;

            ushort value = defaultValue;
            try
            {
                using (RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    if (regKey != null)
                    {
                        // If the value name is absent, GetValue returns defaultValue, so the
                        // result is 2 again.
                        ushort compressionOptions = Convert.ToUInt16(regKey.GetValue("incidentsCompressionOptions", defaultValue));

                        if (Enum.IsDefined(typeof(CompressionOptions), compressionOptions))
                        {
                            value = compressionOptions;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to read compression options for soap extensions.", ex);
            }

            return (CompressionOptions)value;
        }

        protected override void EncryptBody(SoapEnvelope env, SecurityToken token)
        {
            // Must be set before env.EncryptBody, and ProcessOutgoingMessage later reads it back
            // into the header.
            env.CompressionOptions = CompressionOptions;
            env.EncryptBody(token);
        }

        /// <summary>
        /// Runs last on the incoming path, after the signature check and after CompressionOptions
        /// has been copied from the header.
        /// </summary>
        protected override void DeccryptBody(SoapEnvelope env, SecurityToken token)
        {
            env.DecryptBody(token);
        }
    }

    public class ClientSessionSoapExtension : ClientSoapExtensionBase
    {
        /// <summary>
        /// Static delays in milliseconds shared by every instance: 0 does nothing, a positive value
        /// sleeps the calling thread, a negative value throws.
        /// </summary>
        public static int IncommingThrottling;
        public static int OutgoingThrottling;
        /// <summary>
        /// Per-instance map from a message to the token used to send it, filled on send and emptied
        /// by PopMessageContext in AfterDeserialize.
        /// </summary>
        private Hashtable callIdResultValueHash = new Hashtable();
        public ClientSessionSoapExtension()
            : base()
        {
        }


        /// <summary>
        /// The order matters: validate, record, run the body hook, build and sign the header, write
        /// it, then throttle. Each step after the hook sees the body as EncryptBody left it.
        /// </summary>
        protected override void ProcessOutgoingMessage(XmlDocument doc, SoapMessage message)
        {
            SoapEnvelope soapEnv = new SoapEnvelope(doc, false);
            // Takes the factory's current token. The cast to ClientSecurityToken below throws
            // InvalidCastException for any other token type.
            SecurityToken token = ClientSessionFactory.GetSecurityToken();

            // Validate pre-set security clearance requirements
            ValidateSecurityToken(message as SoapClientMessage, (ClientSecurityToken)token);

            //record incoming context Info
            RecordMessageContext(message, token);

            // Runs before the hash, so the signature covers BodyXml as it stands after this hook.
            EncryptBody(soapEnv, token);

            SessionHeaderInfo header = CreateSessionHeaderInfo(token);
            header.SessionId = ClientSessionFactory.SessionId.ToString();
            // Copies whatever options the hook left on the envelope. In this class that stays
            // unchanged, because its EncryptBody is empty.
            header.CompressionOptions = (ushort)soapEnv.CompressionOptions;

            // Signatur latest timestamp + original request body content
            byte[] data = Encoding.Unicode.GetBytes(header.TimeStamp.ToString() + soapEnv.BodyXml);
            // Hashes the UTF-16 bytes of the timestamp's decimal text followed by the body. For
            // example, timestamp 42 and body <b/> hash the string 42<b/>.
            header.Signature = token.ComputeHash(data);

            soapEnv.WriteSessionHeader(header);

            SoapClientMessage clientMessage = message as SoapClientMessage;

            // Recording the size is optional: any failure is only logged, and the message is still
            // sent.
            try
            {
                if (clientMessage != null)
                {
                    if (clientMessage.Client is ITrackSoapMessageSize)
                    {
                        ((ITrackSoapMessageSize)clientMessage.Client).RecordLastOutgoingMessageSize(soapEnv.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn(string.Format("Failed to record last outgoing message size"), ex);
            }
            // Sleeps after the header is written, using the outgoing delay.
            ThrottleResponse();

        }

        /// <summary>
        /// Skips non-client messages and throws code 62 for a null token. A token with an
        /// organization association passes; otherwise it throws code 64, but only if the client
        /// requires organization permissions.
        /// </summary>
        private static void ValidateSecurityToken(SoapClientMessage message, ClientSecurityToken token)
        {
            if (message == null) return;

            if (token == null)
                throw new InvalidTokenException(62);

            // Validate rep token association with organization
            if (token.HasOrganizationAssociation) return;

            if (message.Client is IRequireOrganizationPermissions)
            {
                throw new InvalidTokenException(64);
            }
        }

        /// <summary>
        /// The incoming delay is applied before the header is even examined, so rejected replies
        /// are delayed too.
        /// </summary>
        protected override void ProcessIncomingMessage(XmlDocument doc, SoapMessage message)
        {
            SoapEnvelope soapEnv = new SoapEnvelope(doc, false);
            SessionHeaderInfo header = soapEnv.ReadSessionHeader();
            ThrottleRequest();
            if (header == null)
            {
                // A fault reply without a header is returned unchanged, so the server's own fault
                // reaches the caller.
                if (soapEnv.IsFaultMessage)
                {
                    // If this is fault request then it was the server problem. Do not produce any
                    // new error, let it run.
                    return;
                }

                throw CreateSoapException("Security header was not found.", message);
            }
            else if (header.ErrorCode != 0)
            {
                // Any nonzero code is reported to the factory with the header's token id, then
                // raised as an InvalidTokenException.
                log.Error("In ClientSessionSoapExtension. session error , with error code " + header.ErrorCode.ToString());
                // Notify about the error
                ClientSessionFactory.OnTokenErrorFromServer(header.TokenId, header.ErrorCode);

                // Throw exception with the corresponding error code
                throw new InvalidTokenException(header.ErrorCode, header.TokenId);
            }

            // Looks up the token named by the reply header, not the token that was current when
            // the request was sent.
            SecurityToken token = ClientSessionFactory.GetSecurityToken(header.TokenId);
            if (token == null)
            {
                throw CreateSoapException("Invalid security token returned from the server.", message);
            }

            // Must be set before DeccryptBody, so decryption uses the options the server
            // announced.
            soapEnv.CompressionOptions = (CompressionOptions)(ushort)header.CompressionOptions;

            // Validate Signature latest timestamp + original request body content
            byte[] data = Encoding.Unicode.GetBytes(header.TimeStamp.ToString() + soapEnv.BodyXml);
            byte[] hash = token.ComputeHash(data);
            // The server's signature is checked against the hash computed with the token, using
            // the RSA public key and the OID of SecurityToken.HashName. A mismatch stops
            // processing before decryption.
            using (RSACryptoServiceProvider provider = GetRSAProvider())
            {
                if (!provider.VerifyHash(hash, CryptoConfig.MapNameToOID(SecurityToken.HashName), header.Signature))
                {
                    throw CreateSoapException(
                       "Server signature failed validation.", message);
                }
            }
            DeccryptBody(soapEnv, token);
        }

        /// <summary>
        /// Runs after the reply is deserialized and never fails the call: InvalidOperationException
        /// is swallowed silently, and other errors are only logged.
        /// </summary>
        protected override void AfterDeserialize(SoapMessage message)
        {
            //attempt to set the security token, but if that fails DO NOT throw an exception, &
            //DO NOT cancel the call - this is generally an issue with an overload trying to assign security
            //token to a return of void.
            try
            {
                SoapClientMessage clientMessage = message as SoapClientMessage;
                if (clientMessage == null) return;
                // Void methods have no result to take a token, so they return before
                // GetReturnValue is called.
                if (clientMessage.MethodInfo.ReturnType == typeof(void)) return;
                object resultObject = clientMessage.GetReturnValue();

                if (resultObject != null)
                {
                    if (resultObject is IAcceptSecurityToken)
                    {
                     
                            // Popping also removes the entry, so each stored token is handed out
                            // at most once.
                            SecurityToken securityToken = PopMessageContext(message);
                            if (securityToken != null)
                            {
                                ((IAcceptSecurityToken)resultObject).SetSecurityToken(securityToken);
                            }
                 
                    }
                }
            }
            catch (System.InvalidOperationException)
            {

            }
            catch (Exception ex)
            {
                log.Warn(string.Format("An error occurred while attemting to assign security token to response object."), ex);
            }
        }

        /// <summary>
        /// No-op hooks in this class. Derived classes put body encryption and decryption here.
        /// </summary>
        protected virtual void EncryptBody(SoapEnvelope env, SecurityToken token)
        {

        }

        protected virtual void DeccryptBody(SoapEnvelope env, SecurityToken token)
        {

        }

        /// <summary>
        /// A null token is not stored. Hashtable.Add throws if the same message is already
        /// recorded.
        /// </summary>
        private void RecordMessageContext(SoapMessage message, SecurityToken token)
        {
            if (token == null)
                return;
            lock (callIdResultValueHash)
            {
                callIdResultValueHash.Add(message, token);

            }

        }


        /// <summary>
        /// Returns null when the message was never recorded, or was already popped.
        /// </summary>
        private SecurityToken PopMessageContext(SoapMessage message)
        {
            lock (callIdResultValueHash)
            {
                if (callIdResultValueHash.ContainsKey(message))
                {
                    object tokenObj = callIdResultValueHash[message];

                    // Remove expired call Id
                    callIdResultValueHash.Remove(message);

                    return tokenObj as SecurityToken;
                }
            }

            return null;
        }



        /// <summary>
        /// Throws for a negative delay, returns at once for zero, and otherwise blocks the current
        /// thread.
        /// </summary>
        private static void ConfigureThrottling(int delayMs)
        {
            if (delayMs == 0)
                return;
            else if (delayMs < 0)
                throw new Exception("Monitors communication is blocked");
            Thread.Sleep(delayMs);
        }
        private static void ThrottleRequest()
        {
            ConfigureThrottling(IncommingThrottling);
        }

        private static void ThrottleResponse()
        {
            ConfigureThrottling(OutgoingThrottling);
        }

    }
}
