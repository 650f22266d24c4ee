/*
 * Exception that can carry a numeric service error code along with its message. The int
 * constructor stores the code and builds the message from GetErrorDescription, a static table that
 * other exception types also call to reuse the same wording. The other constructors set only the
 * message or inner exception and leave ErrorCode at 0.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.WMI
{
    [Serializable]
    public class ServiceException : System.Exception
    {

        /// <summary>
        /// Set only by the int constructor. Every other constructor, including the serialization
        /// one, leaves it at its default 0, which GetErrorDescription maps to " Success".
        /// </summary>
        private int errorCode;


        public ServiceException() { }
        public ServiceException(string message) : base(message) { }
        /// <summary>
        /// The base message comes from the argument itself, so 7 gives the message " Service
        /// Request Timeout" and ErrorCode 7.
        /// </summary>
        public ServiceException(int errorCode)
            : base(GetErrorDescription(errorCode))
        {
            this.errorCode = errorCode;
        }
        public ServiceException(string message, Exception inner) : base(message, inner) { }
        protected ServiceException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }


        /// <summary>
        /// Read-only, so the code cannot change after construction.
        /// </summary>
        public int ErrorCode
        {
            get { return this.errorCode; }
        }


        /// <summary>
        /// Maps codes 0 through 24 to fixed descriptions. Any other value, including negatives and
        /// 25 or above, matches no case and returns "Unknown error". Every listed description
        /// begins with a space and "Unknown error" does not, so 2 gives " Access Denied" while 99
        /// gives "Unknown error".
        /// </summary>
        public static string GetErrorDescription(int errorCode)
        {
            // This value is what the method returns when no case matches, because the switch has
            // no default branch.
            string error_description = "Unknown error";
 
            switch (errorCode)
            {
                case 0:
                    error_description = " Success";
                    break;
                case 1:
                    error_description = " Not Supported";
                    break;
                case 2:
                    error_description = " Access Denied";
                    break;
                case 3:
                    error_description = " Dependent Services Running";
                    break;
                case 4:
                    error_description = " Invalid Service Control";
                    break;
                case 5:
                    error_description = " Service Cannot Accept Control";
                    break;
                case 6:
                    error_description = " Service Not Active";
                    break;
                case 7:
                    error_description = " Service Request Timeout";
                    break;
                case 8:
                    error_description = " Unknown Failure";
                    break;
                case 9:
                    error_description = " Path Not Found";
                    break;
                case 10:
                    error_description = " Service Already Running";
                    break;
                case 11:
                    error_description = " Service Database Locked";
                    break;
                case 12:
                    error_description = " Service Dependency Deleted";
                    break;
                case 13:
                    error_description = " Service Dependency Failure";
                    break;
                case 14:
                    error_description = " Service Disabled";
                    break;
                case 15:
                    error_description = " Service Logon Failure";
                    break;
                case 16:
                    error_description = " Service Marked For Deletion";
                    break;
                case 17:
                    error_description = " Service No Thread";
                    break;
                case 18:
                    error_description = " Status Circular Dependency";
                    break;
                case 19:
                    error_description = " Status Duplicate Name";
                    break;
                case 20:
                    error_description = " Status Invalid Name";
                    break;
                case 21:
                    error_description = " Status Invalid Parameter";
                    break;
                case 22:
                    error_description = " Status Invalid Service Account";
                    break;
                case 23:
                    error_description = " Status Service Exists";
                    break;
                case 24:
                    error_description = " Service Already Paused";
                    break;
            }

            return error_description;
        }
    }

}
