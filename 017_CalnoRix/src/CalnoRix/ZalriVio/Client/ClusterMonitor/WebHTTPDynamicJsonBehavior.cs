/*
 * A WCF WebHttpBehavior that writes the results of value-returning operations as JSON with
 * Json.NET instead of the default reply serializer. Validate rejects endpoints whose binding has
 * no WebMessageEncodingBindingElement. For each reply, a byte array result is passed through
 * unchanged and any other result is turned into a JToken and written as UTF-8 JSON. Either way the
 * bytes are wrapped in a body writer, the message is marked as raw web content, and the response
 * gets an application/json content type. Requests are still parsed by the base formatter.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class WebHTTPDynamicJsonBehavior : WebHttpBehavior
    {
        public WebHTTPDynamicJsonBehavior() : base() { }

        public override void Validate(ServiceEndpoint endpoint)
        {
            base.Validate(endpoint);

            BindingElementCollection elements = endpoint.Binding.CreateBindingElements();
            WebMessageEncodingBindingElement webEncoding = elements.Find<WebMessageEncodingBindingElement>();
            if (webEncoding == null)
            {
                throw new InvalidOperationException("This behavior must be used in an endpoint with the WebHttpBinding (or a custom binding with the WebMessageEncodingBindingElement).");
            }
        }
        protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            IDispatchMessageFormatter baseDispatchFormatter = base.GetReplyDispatchFormatter(operationDescription, endpoint);
            // Messages[0] is the request and Messages[1] is the reply. One-way operations have
            // only one message and void operations return nothing, so both keep the base
            // formatter; an operation returning int gets the JSON formatter.
            if (operationDescription.Messages.Count == 1 || operationDescription.Messages[1].Body.ReturnValue.Type == typeof(void))
                return baseDispatchFormatter;
            else
                return new JsonDispatchFormatter(operationDescription, baseDispatchFormatter);
        }
        class JsonDispatchFormatter : IDispatchMessageFormatter
        {
            private static readonly ILog Log = LogManager.GetLogger("NewtonsoftJsonDispatchFormatter");
            OperationDescription operationDescription;
            IDispatchMessageFormatter baseDispatchFormatter;

            internal JsonDispatchFormatter(OperationDescription operationDescription, IDispatchMessageFormatter baseDispatchFormatter)
            {
                this.operationDescription = operationDescription;
                this.baseDispatchFormatter = baseDispatchFormatter;
            }
            public void DeserializeRequest(Message message, object[] parameters)
            {
                this.baseDispatchFormatter.DeserializeRequest(message, parameters);
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                try
                {
                    BodyWriter bodyWriter;
                    // A byte array result is sent as its own bytes rather than being JSON-encoded,
                    // yet it still carries the application/json content type set below.
                    if (result is byte[])
                    {
                        bodyWriter = new BinaryBodyWriter((byte[])result);
                    }
                    else
                    {
                        JToken converted = JToken.FromObject(result);

                        var jsonSerializer = new JsonSerializer();

                        using (MemoryStream memoryStream = new MemoryStream())
                        using (StreamWriter sw = new StreamWriter(memoryStream, Encoding.UTF8))
                        using (JsonTextWriter jsonTextWriter = new JsonTextWriter(sw))
                        {
                            converted.WriteTo(jsonTextWriter);
                            // The StreamWriter buffers its output, so it is flushed before ToArray
                            // reads the stream; without this the copied bytes could miss the end
                            // of the JSON.
                            sw.Flush();
                            bodyWriter = new BinaryBodyWriter(memoryStream.ToArray());
                        }
                    }

                    // The reply action is taken from the operation's reply message description.
                    Message returnMessage = Message.CreateMessage(messageVersion, operationDescription.Messages[1].Action, bodyWriter);
                    // With the Raw format, the web message encoder writes out the bytes inside the
                    // Binary element produced by BinaryBodyWriter instead of emitting an XML body.
                    returnMessage.Properties.Add("WebBodyFormatMessageProperty", new WebBodyFormatMessageProperty(WebContentFormat.Raw));
                    HttpResponseMessageProperty resProp = new HttpResponseMessageProperty();
                    resProp.Headers[System.Net.HttpResponseHeader.ContentType] = "application/json";
                    returnMessage.Properties.Add(HttpResponseMessageProperty.Name, resProp);

                    Log.Debug("Rest API response serialized.");
                    return returnMessage;
                }
                catch(Exception er)
                {
                    Log.Error("Error while serializing REST response.", er);
                    throw er;
                }
            }
            /// <summary>
            /// Passing true to the base constructor marks the body as buffered, so the same bytes
            /// can be written more than once.
            /// </summary>
            class BinaryBodyWriter : BodyWriter
            {
                byte[] content;

                public BinaryBodyWriter(byte[] content)
                    : base(true)
                {
                    this.content = content;
                }

                protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
                {
                    // A single Binary element holding base64 content is the body shape the raw web
                    // encoder turns back into plain bytes.
                    writer.WriteStartElement("Binary");
                    writer.WriteBase64(content, 0, content.Length);
                    writer.WriteEndElement();
                }
            }
        }
    }
}
