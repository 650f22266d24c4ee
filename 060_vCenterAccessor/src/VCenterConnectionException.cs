using System;
using System.Security.Authentication;
using System.Runtime.Serialization;
using vmAccessor;
namespace vCenterAccessor
{
    /// <summary>
    /// Custom Exception for vCenter Connections
    /// </summary>
    [Serializable]
    public class VCenterConnectionException : System.Runtime.InteropServices.ExternalException
    {
        public VCenterConnectionException(string message, VCenterConnectionErrorType type)
            : this(message, null, type)
        {
    
        }

        /// <summary>
        /// ErrorType is stored separately and exposed through ErrorCode, overriding the HRESULT
        /// that ExternalException would otherwise report.
        /// </summary>
        public VCenterConnectionException(string message, System.Exception inner, VCenterConnectionErrorType type)
            : base(message, inner)
        {
            this.ErrorType = type;
        }

        /// <summary>
        /// ErrorType is not restored during deserialization, so after a round trip it holds the
        /// enum's default.
        /// </summary>
        protected VCenterConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Error Code in Enum vs int which is the default
        /// </summary>
        public VCenterConnectionErrorType ErrorType { get; private set; }

        /// <summary>
        /// Override the ErrorCode property to cast the int to the enum
        /// </summary>
        public override int ErrorCode
        {
            get
            {
                return (int)ErrorType;
            }
        }
    }

    
}
