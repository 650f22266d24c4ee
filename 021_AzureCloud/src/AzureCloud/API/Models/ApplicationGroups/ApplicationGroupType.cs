/*
 * Application group kinds; Unknown is zero and so the default value.
 */
namespace AzureCloud.API.Models.ApplicationGroups
{
    public enum ApplicationGroupType
    {
        Unknown,
        Desktop,
        RemoteApp
    }
}
