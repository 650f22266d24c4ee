namespace AzureCloud.API.Interfaces
{
    /// <summary>
    /// Lets the API version used in a query be overridden per call.
    /// </summary>
    public interface IApiVersionProvider
    {
        /// <summary>
        /// Returns the API version to be used in the query
        /// </summary>
        /// <param name="defaultVersion">The default version to use if API version is not set for this call</param>
        string GetApiVersion(string defaultVersion);
    }
}
