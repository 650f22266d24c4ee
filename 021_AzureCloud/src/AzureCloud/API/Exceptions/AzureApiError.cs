/*
 * Carries an error message and code as settable string properties.
 */
namespace AzureCloud.API.Exceptions
{
    public class AzureApiError
    {
        public string Message { get; set; }
        public string Code { get; set; }
    }
}
