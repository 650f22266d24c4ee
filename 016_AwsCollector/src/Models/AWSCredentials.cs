/*
 * Stores an access key and secret key exactly as given, without checks, and both remain settable
 * afterwards.
 */
namespace AwsCollector.Models
{
    public class AWSCredentials
    {
        public AWSCredentials(string accessKey, string secretKey)
        {
            AccessKey = accessKey;
            SecretKey = secretKey;
        }

        public string AccessKey { get; set; }
        public string SecretKey { get; set; }

    }
}
