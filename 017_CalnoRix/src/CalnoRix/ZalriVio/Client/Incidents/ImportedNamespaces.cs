// Namespaces that the incident dispatchers, triggers and template files import and that nothing declares (no class of
// them is used): declared so that the imports resolve and those files are listed under the types they really miss.
namespace CalnoRix.CloudServices
{
}
namespace CalnoRix.CloudServices.RestClient.ZalriVio.Models.IncidentsManager
{
}
namespace CalnoRix.Configuration.Lib.Interfaces
{
}
namespace CalnoRix.Core.Cloud
{
}
namespace CalnoRix.Core.Exceptions
{
}
namespace CalnoRix.Core.WebServices.ArtifactoryService
{
}
namespace CalnoRix.General.JsonConverters
{
}
namespace CalnoRix.ZalriVio.Analysis.Resources
{
}
namespace CalnoRix.ZalriVio.Client.Automation.Triggers
{
}
namespace CalnoRix.ZalriVio.Client.Common.data
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.MonitorDataDestination
{
}
namespace CalnoRix.ZalriVio.Client.Incidents.Triggers
{
}
namespace CalnoRix.ZalriVio.Client.Logging.SyslogFormat
{
}
namespace CalnoRix.ZalriVio.Client.ProgramRuntime
{
}
namespace CalnoRix.ZalriVio.Client.StorageServices
{
}
namespace CalnoRix.ZalriVio.CoreComponents.Mappers.Trigger
{
}
namespace CalnoRix.ZalriVio.IocContainer
{
}
namespace CalnoRix.ZalriVio.Lib.EnumTypes.Automation
{
}
namespace ZalriVio.Common.Enums.EnumWorkerTypes
{
}
namespace ZalriVio.ConfigurationModels.Abstractions.Data.Enums
{
}
namespace ZalriVio.ConfigurationModels.ApiModels.Incident
{
}
namespace ZalriVio.ConfigurationModels.Models.Options
{
}
namespace ZalriVio.Core.Communication
{
}
namespace ZalriVio.Core.Communication.DataTypes.Rest
{
}
namespace ZalriVio.Core.StressSettings
{
}
namespace ZalriVio.Core.Users.Horizon.CalnoRixEntityService.EnumTypes
{
}
namespace ZalriVio.PowerShell.Common.Utilities
{
}
