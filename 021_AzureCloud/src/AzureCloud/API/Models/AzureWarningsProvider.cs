namespace AzureCloud.API.Models
{
    /// <summary>
    /// The warnings the cost and report interfaces import statically; none of them is used yet.
    /// </summary>
    public static class AzureWarningsProvider
    {
    }
}
