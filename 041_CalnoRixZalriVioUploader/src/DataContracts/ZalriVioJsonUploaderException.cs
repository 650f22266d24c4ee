/*
 * Exception type that carries an int ErrorCode, an ErrorDescription and an AdditionalInfo as
 * settable [DataMember] properties. Its only constructor takes no arguments, so an instance starts
 * empty and is filled through the setters. None of these values is passed to the base Exception,
 * so Message keeps its default text.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
	/// <summary/>
    [DataContract]
    public class ZalriVioJsonUploaderException : System.Exception
    {

		/// <summary>
		/// Unset, ErrorCode is 0 and both strings are null.
		/// </summary>
		private int m_ErrorCode;
		private string m_AdditionalInfo;
		private string m_ErrorDescription;
        /// <summary/>
        public ZalriVioJsonUploaderException()
        {
        }

        /// <summary/>
        [DataMember]
        public int ErrorCode
        {
            get
            {
                return this.m_ErrorCode;
            }
            set
            {
                this.m_ErrorCode = value;
            }
        }

        /// <summary/>
        [DataMember]
        public string AdditionalInfo
        {
            get
            {
                return this.m_AdditionalInfo;
            }
            set
            {
                this.m_AdditionalInfo = value;
            }
        }

        /// <summary/>
        [DataMember]
        public string ErrorDescription
        {
            get
            {
                return this.m_ErrorDescription;
            }
            set
            {
                this.m_ErrorDescription = value;
            }
        }
    }
}
