/*
 * Exception for user-management failures that can carry a UserManagementErrors category and an
 * error data string; each richer constructor chains to the simpler one first.
 */
using System;
using UserManagement.DataContracts;

namespace UserManagement.Exceptions
{
    public class UserManagementException : Exception
    {
        public UserManagementException()
            :base()
        {
        }

        public UserManagementException(string msg)
            : base(msg)
        { 
        
        }

        public UserManagementException(string msg, UserManagementErrors errorType)
            : this(msg)
        {
            ErrorType = errorType;
        }

        public UserManagementException(string msg, UserManagementErrors errorType, string errorData )
            : this(msg, errorType)
        {
            ErrorData = errorData; 
        }

        /// <summary>
        /// Settable only through constructors; when none supplies it, it keeps the enum's default
        /// value.
        /// </summary>
        public UserManagementErrors ErrorType { get; private set; }
        public string ErrorData { get; set; }
    }
}
