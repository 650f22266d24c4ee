/*
 * Holds an error type and message for a login result.
 */
namespace NetScaler
{
    public class NetScalerLoginStatus
    {
        public NetScalerErrorType ErrorType { get; set; }
        public string ErrorMessage { get; set; }
    }
}
