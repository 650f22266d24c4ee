using System;
using System.Security.Cryptography;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using CalnoRix.Security.Sessions;

namespace CalnoRix.WebServices
{
    /// <summary>
    /// Soap message wrapper. Used in encryption and the mapping of methodinfo.
    /// </summary>
    public class SoapEnvelope
    {
        #region Fields
        private XmlDocument xmlDoc;
        private XmlNode header;
        private XmlNode body;
        private XmlNode fault;
        private CompressionOptions compressionOpt;
        private bool isServerMessage;
        #endregion

        #region Constructors
        /// <summary>
        /// Envelope of SOAP request/response
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="isServerSide"></param>
        public SoapEnvelope(XmlDocument doc, bool isServerSide)
        {
            xmlDoc = doc;
            IsServerMessage = isServerSide;
            analyzeMessage();
        }
        #endregion

        #region Class members
        private static readonly XmlSerializer headerInfoSerializer = new XmlSerializer(typeof(SessionHeaderInfo));
        private const int SOAP_COMPRESSION_BOUNDARY = 500;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the compression options.
        /// </summary>
        /// <value>The compression options.</value>
        public CompressionOptions CompressionOptions
        {
            get { return compressionOpt; }
            set { compressionOpt = value; }
        }

        /// <summary>
        /// Gets a value indicating whether to compress request.
        /// </summary>
        /// <value><c>true</c> if request should be compressed; otherwise, <c>false</c>.</value>
        public bool CompressRequest
        {
            get { return (this.CompressionOptions & CompressionOptions.RequestCompressed) != 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance [compress response].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [compress response]; otherwise, <c>false</c>.
        /// </value>
        public bool CompressResponse
        {
            get { return (this.CompressionOptions & CompressionOptions.ResponseCompressed) != 0; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the environment is loaded on server or client side.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if server side ; otherwise, <c>false</c>.
        /// </value>
        public bool IsServerMessage
        {
            get { return isServerMessage; }
            private set { isServerMessage = value; }
        }
        #endregion

        #region Methods

        void analyzeMessage()
        {
            XmlElement documentElement = xmlDoc.DocumentElement;
            if (documentElement == null)
            {
                return;
            }
            for (XmlNode node = documentElement.FirstChild; node != null; node = node.NextSibling)
            {
                switch (node.LocalName.ToLower())
                {
                    case "body":
                        body = node;
                        if (body.FirstChild != null && string.Compare(body.FirstChild.LocalName, "fault", true) == 0)
                        {
                            fault = body.FirstChild;
                        }
                        break;
                    case "header":
                        header = node;
                        break;
                    default:
                        break;
                }
            }
            if (header == null && body != null)
            {
                header = xmlDoc.CreateElement(body.Prefix, "Header", body.NamespaceURI);
                body.ParentNode.InsertBefore(header, body);
            }
        }

        /// <summary>
        /// Gets the name of the method.
        /// </summary>
        public string GetMethodName()
        {
            if (body == null)
            {
                return null;
            }
            XmlNode child = body.FirstChild;
            return child == null ? null : child.LocalName;
        }

        /// <summary>
        /// Gets the body XML.
        /// </summary>
        public string BodyXml
        {
            get
            {
                if (body == null)
                {
                    return string.Empty;
                }
                return body.InnerXml;
            }
        }



        /// <summary>
        /// Gets a value indicating if this message is a fault message.
        /// </summary>
        /// <value><c>true</c> if this message is a fault message; otherwise, <c>false</c>.</value>
        public bool IsFaultMessage
        {
            get { return fault != null; }
        }
        #endregion

        #region Security related
        /// <summary>
        /// Gets the session header in XML format.
        /// </summary>
        public string SessionHeaderXml
        {
            get
            {
                XmlNode sessionHeaderNode = getSassionHeaderNode();
                return sessionHeaderNode == null ? string.Empty : sessionHeaderNode.OuterXml;
            }
        }

        /// <summary>
        /// Clears the session header.
        /// </summary>
        public void ClearSessionHeader()
        {
            XmlNode sessionHeaderNode = getSassionHeaderNode();
            if (sessionHeaderNode != null)
            {
                header.RemoveChild(sessionHeaderNode);
            }
        }

        /// <summary>
        /// Reads the soap header.
        /// </summary>
        public SessionHeaderInfo ReadSessionHeader()
        {
            XmlNode sessionHeaderNode = getSassionHeaderNode();
            if (sessionHeaderNode == null)
            {
                return null;
            }
            using (XmlReader sessionHeaderReader = sessionHeaderNode.CreateNavigator().ReadSubtree())
            {
                return headerInfoSerializer.Deserialize(sessionHeaderReader) as SessionHeaderInfo;
            }
        }

        /// <summary>
        /// Writes the soap header.
        /// </summary>
        public void WriteSessionHeader(SessionHeaderInfo info)
        {
            ClearSessionHeader();
            using (XmlWriter sessionHeaderWriter = header.CreateNavigator().AppendChild())
            {
                sessionHeaderWriter.WriteWhitespace(string.Empty);
                headerInfoSerializer.Serialize(sessionHeaderWriter, info);
                sessionHeaderWriter.Close();
            }
        }

        /// <summary>
        /// Gets the soap header node.
        /// </summary>
        /// <returns></returns>
        XmlNode getSassionHeaderNode()
        {
            if (header == null)
            {
                return null;
            }
            return header.SelectSingleNode("SessionHeaderInfo");
        }

        XmlNode selectNode(XmlNode node, string sel)
        {
            if (string.IsNullOrEmpty(sel))
            {
                return node;
            }
            return node.SelectSingleNode(sel);
        }

        /// <summary>
        /// Encrypts the body of the soap message.
        /// </summary>
        /// <param name="token">The symetric key.</param>
        public void EncryptBody(SecurityToken token)
        {
            if (body != null)
            {
                byte[] data = Encoding.Unicode.GetBytes(body.InnerXml);
                if (IsServerMessage)
                {
                    data = compressByteIfBeyond(data, CompressionOptions.ResponseCompressed, SOAP_COMPRESSION_BOUNDARY);
                }
                else
                {
                    data = compressByteIfBeyond(data, CompressionOptions.RequestCompressed, SOAP_COMPRESSION_BOUNDARY);
                }
                data = token.Encrypt(data);
                body.InnerXml = Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// Decrypts the body of the soap message.
        /// </summary>
        /// <param name="token">The symetric key.</param>
        public void DecryptBody(SecurityToken token)
        {
            if (body != null)
            {
                byte[] data = Convert.FromBase64String(body.InnerXml);
                data = token.Decrypt(data);
                if (IsServerMessage)
                {
                    data = uncompress_bytes(data, CompressionOptions.RequestCompressed);
                }
                else
                {
                    data = uncompress_bytes(data, CompressionOptions.ResponseCompressed);
                }
                body.InnerXml = Encoding.Unicode.GetString(data);
            }
        }

        byte[] compressByteIfBeyond(byte[] data, CompressionOptions opts, int boundary)
        {
            if ((this.CompressionOptions & opts) != 0)
            {
                if (data.Length > boundary)
                {
                    return CalnoRix.Security.Security.Zip(data);
                }
                else
                {
                    this.CompressionOptions = (CompressionOptions)((ushort)this.CompressionOptions & ~(ushort)opts);

                }
            }
            return data;
        }

        byte[] uncompress_bytes(byte[] data, CompressionOptions opts)
        {
            if ((this.CompressionOptions & opts) != 0)
            {
                data = CalnoRix.Security.Security.UnZip(data);
            }
            return data;
        }

        /// <summary>
        /// Element length
        /// </summary>
        public int Length
        {
            get
            {
                if (xmlDoc == null)
                {
                    return 0;
                }
                string xml = xmlDoc.OuterXml;
                if (string.IsNullOrEmpty(xml))
                {
                    return 0;
                }
                return xml.Length;
            }
        }
        #endregion
    }
}
