/*
 * Bundles an endpoint URL, an optional proxy that defaults to null, and credentials built from the
 * access and secret keys passed to the constructor.
 */
namespace AwsCollector.Models
{
    public class AWSClientConfig
    {
        public AWSClientConfig(string accessKey, string secretKey, string url, Proxy proxy = null)
        {
            Credentials = new AWSCredentials(accessKey, secretKey);
            Url = url;
            Proxy = proxy;
        }
        
        public AWSCredentials Credentials { get; set; }
        public string Url { get; set; }

        public Proxy Proxy { get; set; }
    }
}
