/*
 * Holds an error code, message and details that ActivityLogger.Log flattens into separate log
 * context keys named error_code, error_message and error_details.
 */
namespace CalnoRix.Core.WebServices.Logger
{
    public class ActivityErrorInfo
    {
        string _error_code;
        string _error_message;
        string _error_details;
        public string error_code { get { return _error_code; } set { _error_code = value; } }
        public string error_message { get { return _error_message; } set { _error_message = value; } }
        public string error_details { get { return _error_details; } set { _error_details = value; } }
    }
}
