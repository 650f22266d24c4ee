// Namespaces that these files import and that nothing declares: declared so that the imports resolve and
// the files are listed under the classes they really miss (which are written in these namespaces as they come).
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.DNS.Abstractions
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.DNS.Models
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Managers
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Workflows
{
}
namespace CalnoRix.ZalriVio.Configuration.Common.Client
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Models.Config
{
}
