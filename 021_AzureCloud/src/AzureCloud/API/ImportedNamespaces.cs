// Namespaces that files of this part import but none of whose classes they use: declared so that
// those imports resolve.
namespace AzureCloud.API.Enums
{
}
namespace AzureCloud.API.Models.AppServicePlans
{
}
namespace AzureCloud.API.Models.AppServices
{
}
namespace AzureCloud.API.Models.AzureSPN
{
}
namespace AzureCloud.API.Models.ExchangeOnlines
{
}
namespace AzureCloud.API.Models.Groups
{
}
namespace AzureCloud.API.Models.GroupsBulk
{
}
namespace AzureCloud.API.Models.GroupsMembership
{
}
namespace AzureCloud.API.Models.GroupsOwner
{
}
namespace AzureCloud.API.Models.GroupsOwnerBulk
{
}
namespace AzureCloud.API.Models.ITimeSeries
{
}
namespace AzureCloud.API.Models.Impacts
{
}
namespace AzureCloud.API.Models.KeyVaults
{
}
namespace AzureCloud.API.Models.Licenses
{
}
namespace AzureCloud.API.Models.ManagedDevices
{
}
namespace AzureCloud.API.Models.PublicIps
{
}
namespace AzureCloud.API.Models.ResourceRelationships
{
}
namespace AzureCloud.API.Models.Resources
{
}
namespace AzureCloud.API.Models.Roles
{
}
namespace AzureCloud.API.Models.SqlServerDBReplicationLinks
{
}
namespace AzureCloud.API.Models.SqlServers
{
}
namespace AzureCloud.API.Models.StorageAccounts
{
}
namespace AzureCloud.API.Models.StorageContainers
{
}
namespace AzureCloud.API.Models.SubscriptionSourceItems
{
}
namespace AzureCloud.API.Models.Subscriptions.SubscriptionSourceItems
{
}
namespace AzureCloud.API.Models.Tenants
{
}
namespace AzureCloud.API.Models.Users
{
}
namespace AzureCloud.API.Models.UsersBulk
{
}
namespace AzureCloud.API.Models.UsersManager
{
}
namespace AzureCloud.API.Models.VirtualDesktops
{
}
namespace AzureCloud.API.Models.VirtualNetworks
{
}
