/*
 * Reports a connection test, starting as not connected with an empty message until a caller sets
 * them.
 */
namespace AwsCollector.Models
{
    public class AwsTestConnectionResult
    {
        public AwsTestConnectionResult() 
        {
            Connected = false;
            ResultMessage = string.Empty;
        }
        public bool Connected { get; set; }
        public string ResultMessage { get; set; }
    }
}
