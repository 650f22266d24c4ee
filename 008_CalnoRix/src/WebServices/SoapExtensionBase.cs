using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.Services.Protocols;
using System.Xml;
using CalnoRix.Security.Sessions;
using log4net;

namespace CalnoRix.WebServices
{
    /// <summary>
    /// Soap message interceptor class for web services. Only one instance of this class should be clientated for each webservice client-server pair.
    /// </summary>
    public class SoapExtensionBase : SoapExtension
    {
        #region Debug switch
        /// <summary>
        /// Global switch to disable security extension.
        /// </summary>
        public static bool DisableExtension = false;
        #endregion

        #region Fields
        /// <summary>
        /// stream from the system framework
        /// </summary>
        protected Stream systemStream;
        /// <summary>
        /// stream which used to rebuild the soap message
        /// </summary>
        protected Stream proxyStream;
        /// <summary>
        /// key to find the token
        /// </summary>
        protected string secId;
        /// <summary>
        /// a record defines the security extension
        /// </summary>
        protected ExtensionInfo extentionInfo;
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SoapExtensionBase"/> class.
        /// </summary>
        public SoapExtensionBase()
        {
        }
        #endregion

        #region virtual methods
        /// <summary>
        /// webservice soap extension
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger("Security.WebServices.SoapExtensions");

        protected static byte[] hmacV1bytes = new byte[64];
        class TokenSecurityToken : SecurityToken
        {
            public TokenSecurityToken()
            {
                TokenDescriptor = new SecurityTokenDescriptor();
                TokenDescriptor.TokenId = httpEvelopeTokenId;
                TokenDescriptor.HashKey = hmacV1bytes;
            }


            protected override void InitHashAlgorithem()
            {
                hash = SecurityToken.CreateHashAlgorithm(hmacV1bytes);
            }
        }
        private static Guid httpEvelopeTokenId = new Guid("cb0506ec-2ca0-48b4-a35a-f5d6345303fe");
        protected static SecurityToken simpleToken = CreateSimpleToken();
        static string HttpErrorKeyName = "467275c0-39d3-4d39-aada-2343734f8513";

        protected static SecurityToken CreateSimpleToken()
        {
            httpEvelopeTokenId = new Guid("cb0506ec-2ca0-48b4-a35a-f5d6345303fe");
            return new TokenSecurityToken();
        }


        /// <summary>
        /// Determines whether the extension is enabled.
        /// </summary>
        /// <returns><c>true</c> if it is enabled; otherwise, <c>false</c>.</returns>
        protected bool IsEnabled()
        {
            if (!SoapExtensionBase.DisableExtension)
            {
                if (extentionInfo != null)
                {
                    return extentionInfo.IsEnabled;
                }
            }
            return false;
        }

        /// <summary>
        /// When overridden in a derived class, allows a SOAP extension access to the memory buffer containing the SOAP request or response before the XML Web service receives it.
        /// </summary>
        /// <param name="stream">A Stream object containing the SOAP request or response.</param>
        /// <returns>
        /// A Stream object containing the SOAP request or response.
        /// </returns>
        public override Stream ChainStream(Stream stream)
        {
            if (!IsEnabled())
            {
                return stream;
            }

            systemStream = stream;
            proxyStream = new MemoryStream();
            return proxyStream;
        }

        /// <summary>
        /// On the server side, when overridden in a derived class, allows a SOAP extension to initialize data for the extension on a per-XML Web service method basis, and analyze the XML Web service.
        /// </summary>
        /// <param name="serviceType">A Type object representing the XML Web service.</param>
        /// <returns>
        /// The returned information to use in the <see cref="M:System.Web.Services.Protocols.SoapExtension.Initialize(System.Object)"></see> method.
        /// </returns>
        public override object GetInitializer(Type serviceType)
        {
            ExtensionInfo info = GetExtensionFromAttribute(serviceType);
            if (info == null)
            {
                info = CreateDefaultExtensionInfo(serviceType);
            }
            return info;
        }

        protected virtual ExtensionInfo GetExtensionFromAttribute(Type serviceType)
        {
            ExtensionInfo info = null;
            object[] atts = serviceType.GetCustomAttributes(typeof(SecureHttpAttribute), true);
            if (atts != null)
            {
                if (atts.Length > 0)
                {
                    SecureHttpAttribute att = atts[0] as SecureHttpAttribute;
                    info = new ExtensionInfo(serviceType, att.Sid);
                    return info;
                }
            }
            return info;
        }
        protected virtual ExtensionInfo CreateDefaultExtensionInfo(Type serviceType)
        {
            return new ExtensionInfo(serviceType, null);
        }

        /// <summary>
        /// On the client side, when overridden in a derived class, allows a SOAP extension to initialize data for the extension, per-XML Web service (client-side class) method.
        /// </summary>
        /// <param name="methodInfo">A <see cref="T:System.Web.Services.Protocols.LogicalMethodInfo"></see> representing the XML Web service method that is called by the client.</param>
        /// <param name="attribute">The <see cref="T:System.Web.Services.Protocols.SoapExtensionAttribute"></see> that allows the SOAP extension to associate information with an XML Web service method.</param>
        /// <returns>
        /// The returned information to use in the <see cref="M:System.Web.Services.Protocols.SoapExtension.Initialize(System.Object)"></see> method.
        /// </returns>
        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return new ExtensionInfo(methodInfo, attribute);
        }

        /// <summary>
        /// When overridden in a derived class, allows a SOAP extension to initialize itself with the information passed from the corresponding <see cref="M:System.Web.Services.Protocols.SoapExtension.GetInitializer(System.Type)"></see> method.
        /// </summary>
        /// <param name="initializer">A Object with Initialize data.</param>
        public override void Initialize(object initializer)
        {
            ExtensionInfo info = initializer as ExtensionInfo;
            if (ValidateExtensionInfo(info))
            {
                this.extentionInfo = info;
                if (extentionInfo == null)
                {
                    extentionInfo = new ExtensionInfo();
                }

                if (extentionInfo.IsEnabled)
                {
                    secId = extentionInfo.SecId;
                    ReadMethodAttribute();
                }
            }
        }

        /// <summary>
        /// Validates the extension info.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns></returns>
        protected virtual bool ValidateExtensionInfo(ExtensionInfo info)
        {
            return info != null;
        }

        /// <summary>
        /// Reads the method attribute. This method only invokes on server side.
        /// </summary>
        protected virtual void ReadMethodAttribute()
        {
        }

        /// <summary>
        /// When overridden in a derived class, executed when the SOAP request is processed.
        /// </summary>
        /// <param name="message">A SoapMessage that represents  the SOAP request or response.</param>
        public override void ProcessMessage(SoapMessage message)
        {
            if (!IsEnabled())
            {
                return;
            }

            try
            {
                BeforeSoapProcessing(message);

                switch (message.Stage)
                {
                    case SoapMessageStage.BeforeSerialize:
                        break;
                    case SoapMessageStage.AfterDeserialize:
                        AfterDeserialize(message);
                        break;
                    case SoapMessageStage.AfterSerialize:
                        SoapMessageFinalize(message);
                        break;
                    case SoapMessageStage.BeforeDeserialize:
                        SoapMessageIntercept(message);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Net.WebException exp)
            {
                if (exp.Status != System.Net.WebExceptionStatus.RequestCanceled)
                {
                    LogProcessingError(exp, message);
                }
                throw exp;
            }
            catch (Exception exp)
            {
                LogProcessingError(exp, message);
                throw exp;
            }
            finally
            {
                AfterSoapProcessing(message);
            }
        }

        /// <summary>
        /// Called after each SOAP (request and response) processing.
        /// </summary>
        /// <param name="message">The message.</param>
        protected virtual void AfterSoapProcessing(SoapMessage message)
        {
        }

        /// <summary>
        /// Called before each SOAP (request and response) processing.
        /// </summary>
        /// <param name="message">The message.</param>
        protected virtual void BeforeSoapProcessing(SoapMessage message)
        {
        }

        /// <summary>
        /// Logs the processing error.
        /// </summary>
        /// <param name="exp">The exp.</param>
        /// <param name="message">The message.</param>
        protected virtual void LogProcessingError(Exception exp, SoapMessage message)
        {
            log.Error(string.Format("An error occurred while processing soap message on {0} ({1}) side.\r\n", WhatRole(message), message.Stage), exp);
        }

        /// <summary>
        /// Called just after each SOAP serialization.
        /// </summary>
        /// <param name="message">The message.</param>
        protected virtual void AfterDeserialize(SoapMessage message)
        {
        }
        #endregion

        #region private methods
        string getHttpContext()
        {
            StringBuilder builder = new StringBuilder();

            try
            {
                HttpContext httpContext = HttpContext.Current;
                if (httpContext == null)
                {
                    builder.AppendLine("No Http context.");
                    return builder.ToString();
                }

                HttpRequest req = httpContext.Request;
                if (req == null)
                {
                    builder.AppendLine("No request context.");
                }
                else
                {
                    foreach (string key in req.ServerVariables.AllKeys)
                    {
                        builder.AppendFormat("[{0}] - {1}\r\n", key, req.ServerVariables[key]);
                    }
                }
            }
            catch { }

            return builder.ToString();
        }

        void SoapMessageIntercept(SoapMessage message)
        {
            XmlDocument doc = new XmlDocument();
            Extentions.LoadWithoutXXEAtacks(doc, systemStream);
            try
            {
                ProcessIncomingMessage(doc, message);
            }
            finally
            {
                StreamWriter writer = new StreamWriter(proxyStream);
                writer.Write(doc.InnerXml);
                writer.Flush();

                proxyStream.Position = 0;
            }
        }

        static string readAll(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] buff = new byte[1024];
                int read = 0;
                while ((read = stream.Read(buff, 0, buff.Length)) > 0)
                {
                    ms.Write(buff, 0, read);
                }

                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Gets the target stream content.
        /// </summary>
        /// <returns></returns>
        protected string GetSystemBufferContent()
        {
            try
            {
                string content = readAll(systemStream);
                systemStream.Seek(0, SeekOrigin.Begin);

                return content;
            }
            catch
            {
            }
            return string.Empty;
        }

        void SoapMessageFinalize(SoapMessage message)
        {
            XmlDocument doc = ReadXmlFromCache();
            try
            {
                ProcessOutgoingMessage(doc, message);
            }
            finally
            {
                doc.Save(systemStream);
            }
        }

        /// <summary>
        /// Clone a document.
        /// </summary>
        /// <returns></returns>
        public XmlDocument ReadXmlFromCache()
        {
            proxyStream.Position = 0;
            XmlDocument document = new XmlDocument();
            Extentions.LoadWithoutXXEAtacks(document, proxyStream);
            return document;
        }


        /// <summary>
        /// Invokes when the client receives the response, or the server receives a request.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="message">The message.</param>
        protected virtual void ProcessIncomingMessage(XmlDocument doc, SoapMessage message)
        {//invokes when the client receives the response, or the server receives a request.
        }

        /// <summary>
        /// Invokes when the client sends out the request, or the server responses.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="message">The message.</param>
        protected virtual void ProcessOutgoingMessage(XmlDocument doc, SoapMessage message)
        {//invokes when the client sends out the request, or the server responses.
        }

        /// <summary>
        /// Creates the soap exception by the given message and what side currently processing.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        protected SoapException CreateSoapException(string msg, SoapMessage message)
        {
            string strErrorMessage = msg;
            XmlQualifiedName faultCode;
            faultCode = (message is SoapClientMessage) ?
                SoapException.ServerFaultCode :
                SoapException.ClientFaultCode;
            return new SoapException(strErrorMessage, faultCode);
        }

        /// <summary>
        /// Determines what current role is running. Client or server.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        protected string WhatRole(SoapMessage message)
        {
            return message is SoapClientMessage ? "Client" : "Server";
        }

        /// <summary>
        /// Gets the RSA provider.
        /// </summary>
        /// <returns></returns>
        protected virtual RSACryptoServiceProvider GetRSAProvider()
        {
            return null;
        }

        /// <summary>
        /// Creates the session header.
        /// </summary>
        protected SessionHeaderInfo CreateSessionHeaderInfo(SecurityToken token)
        {
            SessionHeaderInfo header = new SessionHeaderInfo()
            {
                Autority = token.TokenDescriptor.Autority,
                TokenId = token.TokenDescriptor.TokenId,
                TimeStamp = DateTime.Now.ToUniversalTime().Ticks
            };
            return header;
        }

        /// <summary>
        /// Stores the http security token.
        /// </summary>
        /// <param name="token"></param>
        protected void StoreHttpSecurityToken(SecurityToken token)
        {
            SecurityToken.HttpSecurityToken = token;
        }

        /// <summary>
        /// Stores the in HTTP context.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        protected static void StoreInHttpContext(string key, object value)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return;
            }

            string k = string.Format("{0}{1}", HttpErrorKeyName, key);
            if (context.Items.Contains(k))
            {
                context.Items.Remove(k);
            }
            if (value != null)
            {
                context.Items.Add(k, value);
            }
        }

        /// <summary>
        /// Gets the information from HTTP context.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        protected object GetFromHttpContext(string key)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return null;
            }
            string k = string.Format("{0}{1}", HttpErrorKeyName, key);
            if (context.Items.Contains(k))
            {
                return context.Items[k];
            }
            return null;
        }

        string debugHelper(SoapMessageStage msgStage)
        {
            StringBuilder builder = new StringBuilder();

            try
            {
                Stream target = null;
                switch (msgStage)
                {
                    case SoapMessageStage.AfterSerialize:
                        target = proxyStream;
                        break;
                    case SoapMessageStage.BeforeDeserialize:
                        target = systemStream;
                        break;
                    default:
                        return builder.ToString();
                }
                if (target != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        byte[] buff = new byte[1024];
                        int read = 0;
                        while ((read = target.Read(buff, 0, buff.Length)) != 0)
                        {
                            ms.Write(buff, 0, read);
                        }

                        builder.Append(Encoding.UTF8.GetString(ms.ToArray()));
                    }
                }
            }
            catch (Exception exp)
            {
                builder.Append("Error: ").Append(exp.Message);
            }

            return builder.ToString();
        }
        #endregion

        protected class ErrorDescriptor
        {
            public int ErrorCode;
            public string Message;
            public Guid TokenId;

            public ErrorDescriptor()
            {
            }

            public ErrorDescriptor(int error, string msg)
            {
                this.ErrorCode = error;
                Message = msg;
            }

            public ErrorDescriptor(InvalidTokenException exp)
            {
                this.ErrorCode = exp.ErrorCode;
                Message = exp.Message;
                TokenId = exp.InvalidTokenId;
            }
        }
    }
}
