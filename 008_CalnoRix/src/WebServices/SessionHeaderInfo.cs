/*
 * Data carried in the session header of each SOAP message. It holds the token id, timestamp,
 * signature, compression options, error code and session id. Both sides sign or verify the
 * timestamp's decimal text followed by the body. SessionId is marked to serialize as an XML
 * attribute.
 */
using System;
using System.Xml.Serialization;

namespace CalnoRix.WebServices
{
    public class SessionHeaderInfo
    {
        private Guid tokenIdValue;
        private string autorityValue;
        private long timeStampValue;
        private byte[] signatureValue;
        private int compressionOptionsValue;
        private int errorCodeValue;
        private string sessionIdValue;

        public SessionHeaderInfo()
        {
        }

        public Guid TokenId
        {
            get { return tokenIdValue; }
            set { tokenIdValue = value; }
        }

        public string Autority
        {
            get { return autorityValue; }
            set { autorityValue = value; }
        }

        public long TimeStamp
        {
            get { return timeStampValue; }
            set { timeStampValue = value; }
        }

        public byte[] Signature
        {
            get { return signatureValue; }
            set { signatureValue = value; }
        }

        /// <summary>
        /// Stored as an int but cast to ushort when read and written by the extensions.
        /// </summary>
        public int CompressionOptions
        {
            get { return compressionOptionsValue; }
            set { compressionOptionsValue = value; }
        }

        /// <summary>
        /// The session extension rejects any nonzero value, while the simple extension rejects only
        /// positive values.
        /// </summary>
        public int ErrorCode
        {
            get { return errorCodeValue; }
            set { errorCodeValue = value; }
        }

        [XmlAttribute]
        public string SessionId
        {
            get { return sessionIdValue; }
            set { sessionIdValue = value; }
        }
    }
}
