/*
 * Azure cloud kinds; Commercial is zero and so the default value.
 */
namespace AzureCloud.API.Settings
{
    public enum ConnectionType
    {
        Commercial,
        UsGovernment
    }
}
