/*
 * Carries the keys, region display name, service URL and proxy flag into the AwsDataCollectorBase
 * constructor, which copies them into its own fields. Values are set only here and stored as
 * given, without checks.
 */
namespace AwsAccessor.Collectors.Base;

public class AwsDataCollectorCreationParams
{
    public string AccessKey
    {
        get;
        private set;
    }
    public string RegionDisplayName
    {
        get;
        private set;
    }
    public string ServiceUrl
    {
        get;
        private set;
    }
    public string SecretKey
    {
        get;
        private set;
    }
    /// <summary>
    /// The collector copies this into a static field, so it affects proxy use for all collectors of
    /// the same generic type.
    /// </summary>
    public bool UseProxy
    {
        get;
        private set;
    }
    public AwsDataCollectorCreationParams(string accessKey, string secretKey, string regionDisplayName, string serviceUrl, bool useProxy)
    {
        SecretKey = secretKey;
        AccessKey = accessKey;
        RegionDisplayName = regionDisplayName;
        ServiceUrl = serviceUrl;
        UseProxy = useProxy;
    }
}
