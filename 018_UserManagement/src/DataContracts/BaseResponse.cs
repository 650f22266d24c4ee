using log4net;
using CalnoRix.Logging;
using CalnoRix.Security.Sessions;
using CalnoRix.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UserManagement.Exceptions;


namespace UserManagement.DataContracts
{
    /// <summary>
    /// Base class for all User Management related responses
    /// </summary>    
    [DataContract]
    public class BaseResponse : IAcceptSecurityToken
    {
        #region Members
        private static readonly ILog s_oLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set only through the explicit interface method; it has no DataMember, so it never
        /// crosses the wire.
        /// </summary>
        private SecurityToken _oSecurityToken;
        private ErrorParameters _oErrorParameters;
        private List<string> _listTorraBexMessages;


        #endregion //Members

        #region Properties

        /// <summary>
        /// Error parameters for the operation, in case of success will set to null ,in case of error will return the error information
        /// </summary>
        [DataMember]
        public ErrorParameters oException { get { return _oErrorParameters; } set { _oErrorParameters = value; } }

        /// <summary>
        /// Created empty in the constructor, but a deserializer that bypasses the constructor can
        /// leave it null.
        /// </summary>
        [DataMember]
        public List<string> TorraBexMessages { get { return _listTorraBexMessages; } set { _listTorraBexMessages = value; } }

        #endregion //Properties

        #region Constructors
        /// <summary>
        /// Starts with an empty message list so server code can add messages without a null check.
        /// </summary>
        public BaseResponse()
        {
            TorraBexMessages = new List<string>();
        }
        #endregion //Constructors
        #region Private Functions
        /// <summary>
        /// Helper function for creating new ErrorParameters object from an exception
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public static ErrorParameters NewErrorParameters(Exception exp)
        {

            s_oLog.Error("Error in BaseResponse. ", exp);

            // Wrap exception data into data contract and return it
            ErrorParameters result = new ErrorParameters(exp);
            return result;
        }

        /// <summary>
        /// Null in gives null out, which matches a successful response's oException value.
        /// </summary>
        public static ErrorParameters NewErrorParameters(TokenErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                return null;
            }

            s_oLog.ErrorFormat("Token Error in BaseResponse. ErrorCode {0}, Message: {1}.", errorInfo.ErrorCode, errorInfo.Message);

            // Wrap exception data into data contract and return it
            ErrorParameters result = new ErrorParameters(errorInfo);
            return result;
        }
        #endregion //Private Functions
        #region Public Functions

        #region IAcceptSecurityToken Members


        /// <summary>
        /// Explicit implementation, so callers must cast to IAcceptSecurityToken to set the token;
        /// GetSecurityToken reads it.
        /// </summary>
        void IAcceptSecurityToken.SetSecurityToken(SecurityToken oSecurityToken)
        {
            _oSecurityToken = oSecurityToken;
        }

        #endregion
        public SecurityToken GetSecurityToken()
        {
            return (_oSecurityToken);
        }

        #endregion //Public Functions
    }
}
