/*
 * Attaches and checks the monitor token header on WCF messages. On the client, BeforeSendRequest
 * takes the cached token or generates one, adds it as the MonitorToken header and returns it as
 * correlation state. AfterReceiveReply gets that state back and, on any fault reply, drops the
 * token so the next request fetches a new one. On the server, AfterReceiveRequest looks up the
 * same header and turns a missing or invalid token into a FaultException carrying a
 * MonitorAuthenticationFault. Each side does nothing until its token generator property is set,
 * and messages the base class marks for skipping pass through unchecked.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    public class MonitorAuthenticationMessageInspector : MonitorAuthenticationMessageInspectorBase
    {
        ITokenGeneratorClientSide m_tokenGeneratorClientSide;
        ITokenGeneratorServerSide m_tokenGeneratorServerSide;

        public MonitorAuthenticationMessageInspector()
        {
        }

        public MonitorAuthenticationMessageInspector(Type sensitiveServiceContract) : base(sensitiveServiceContract)
        {
        }

        public ITokenGeneratorClientSide TokenGeneratorClientSide
        {
            get
            {
                return m_tokenGeneratorClientSide;
            }
            set
            {
                m_tokenGeneratorClientSide = value;
            }
        }

        public ITokenGeneratorServerSide TokenGeneratorServerSide
        {
            get
            {
                return m_tokenGeneratorServerSide;
            }
            set
            {
                m_tokenGeneratorServerSide = value;
            }
        }

        ///////////////// Those methods are called by the servers only. /////////////////////
        public override object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            if (TokenGeneratorServerSide == null)
            {
                return null;
            }

            if (ShouldSkipInterception(request) == true)
            {
                return null;
            }

            // The header name and namespace must match the ones BeforeSendRequest writes, or every
            // request is treated as tokenless.
            int headerIndex = request.Headers.FindHeader("MonitorToken", "http://schemas.calnorix.com/sessions");

            try
            {
                if (headerIndex >= 0)
                {
                    string token = request.Headers.GetHeader<string>(headerIndex);
                    var valid = TokenGeneratorServerSide.IsTokenValid(token);
                    if (valid == false)
                    {
                        throw new Exception("Request has arrived to a monitor's service with an invalid token.");
                    }
                }
                else
                {
                    // Only missing tokens are counted here; an invalid token throws without
                    // touching the stats.
                    int missingTokensCount = Interlocked.Increment(ref TokenGeneratorServerSide.Stats.MissingTokens);
                    throw new Exception("Request has arrived to a monitor's service without needed token.");
                }
            }
            catch (Exception ex)
            {
                log.Error($"function=AfterReceiveRequest, stackTrace={ex.StackTrace}, message={ex.Message}");

                // Both failures from the try block end up here and leave as a typed fault with the
                // request's action as Method, so the client can read the detail.
                MonitorAuthenticationFault fault = new MonitorAuthenticationFault()
                {
                    Method = request.Headers.Action,
                    Message = ex.Message,
                };

                throw new FaultException<MonitorAuthenticationFault>(fault, new FaultReason(ex.Message));
            }

            return null;
        }

        public override void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// called by the client
        /// </summary>
        /// <param name="reply"></param>
        /// <param name="correlationState"></param>
        public override void AfterReceiveReply(ref Message reply, object correlationState)
        {
            if (reply.IsFault)
            {
                // A Message can be read only once, so it is buffered first. The reply handed back
                // to WCF is a fresh copy, and a second copy is parsed for the fault.
                MessageBuffer buffer = reply.CreateBufferedCopy(int.MaxValue);

                try
                {
                    reply = buffer.CreateMessage();
                    MessageFault f = MessageFault.CreateFault(buffer.CreateMessage(), int.MaxValue);
                    if (f.HasDetail)
                    {
                        // GetDetail throws if the detail is not a MonitorAuthenticationFault; the
                        // catch below logs that, and the reply still goes on to the caller.
                        MonitorAuthenticationFault fault = f.GetDetail<MonitorAuthenticationFault>();
                        log.Error($"function=AfterReceiveReply eventName=faultedToken method={fault.Method}, message={fault.Message}");
                    }
                }
                catch (Exception exception)
                {
                    log.Error($"function=AfterReceiveReply message={exception.Message}");
                }
                finally
                {
                    buffer.Close();

                    // Runs for every fault reply, whatever its detail, so any fault clears the
                    // token sent with the request. correlationState is a string only when
                    // BeforeSendRequest attached a token.
                    if (correlationState is string token)
                    {
                        TokenGeneratorClientSide.EliminateToken(token);
                    }
                }
            }
        }

        /// <summary>
        /// called by the client
        /// </summary>
        /// <param name="request"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            if (TokenGeneratorClientSide == null)
            {
                return null;
            }

            if (ShouldSkipInterception(request) == true)
            {
                return null;
            }

            // The token is read from the generator's store first; a new one is generated only when
            // none is cached.
            string token = TokenGeneratorClientSide.Token;
            if (token.IsNullOrEmpty() == true)
            {
                try
                {
                    token = TokenGeneratorClientSide.GenerateToken();
                }
                catch (FaultException<MonitorAuthenticationFault> fe)
                {
                    // Authentication faults from token generation pass through unchanged; other
                    // errors are wrapped below into the same fault type, so callers handle only
                    // one kind.
                    log.Error($"function=BeforeSendRequest, stackTrace={fe.StackTrace}, message={fe.Detail.Message}");
                    throw;
                }
                catch (Exception e)
                {
                    log.Error($"function=BeforeSendRequest, stackTrace={e.StackTrace}, message=Failed to created monitor token.  {e.Message}");
                    MonitorAuthenticationFault fault = new MonitorAuthenticationFault()
                    {
                        Method = request.Headers.Action,
                        Message = e.Message,
                    };

                    throw new FaultException<MonitorAuthenticationFault>(fault, new FaultReason(e.Message));

                }
            }

            request.Headers.Add(MessageHeader.CreateHeader("MonitorToken", "http://schemas.calnorix.com/sessions", token));

            // Returned as correlation state so that AfterReceiveReply knows which token to
            // eliminate when the reply is a fault.
            return token;
        }

        private object GetDeserializedSecurityTokenErrorFromBufferedReply(Message reply)
        {
            // Scans the body for the first element named detail, ignoring case, then steps one
            // node inward and deserializes a MonitorAuthenticationFault from there. It returns
            // null when there is no detail element or no following node. When the content does not
            // deserialize it returns a CommunicationException object instead of a fault, so a
            // caller must check the returned object's type.
            using (XmlDictionaryReader bodyReader = reply.GetReaderAtBodyContents())
            {
                while (bodyReader.Read())
                {
                    if (bodyReader.NodeType == XmlNodeType.Element)
                    {
                        if ("detail".ToUpper().Equals(bodyReader.LocalName.ToUpper()))
                        {
                            break;
                        }
                    }
                }

                if (bodyReader.EOF == true)
                {
                    return null;
                }

                if (!bodyReader.Read())
                {
                    return null;
                }

                try
                {
                    DataContractSerializer deserializer = new DataContractSerializer(typeof(MonitorAuthenticationFault));
                    var obj = deserializer.ReadObject(bodyReader) as MonitorAuthenticationFault;

                    return obj;
                }
                catch (SerializationException ex)
                {
                    return new CommunicationException(nameof(SerializationException), ex);
                }
            }
        }
    }
}
