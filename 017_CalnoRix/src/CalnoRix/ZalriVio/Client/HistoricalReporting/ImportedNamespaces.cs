// Namespaces that the historical-reporting (activity schema, packets, uploader) files import and that nothing declares (no class of
// them is used): declared so that the imports resolve and those files are listed under the types they really miss.
namespace CalnoRix.AccountManager.Client
{
}
namespace CalnoRix.Client.Common.Extensions
{
}
namespace CalnoRix.Common.AppInitialization
{
}
namespace CalnoRix.CommonLIB.GroupsLayout
{
}
namespace CalnoRix.Configuration.Storage
{
}
namespace CalnoRix.Configuration.Utilities
{
}
namespace CalnoRix.Core.Lib
{
}
namespace CalnoRix.DataSchema
{
}
namespace CalnoRix.FSData.API.File
{
}
namespace CalnoRix.FSData.Setting
{
}
namespace CalnoRix.FSData.Setting.Lib
{
}
namespace CalnoRix.GroupRules
{
}
namespace CalnoRix.GroupRules.Keys
{
}
namespace CalnoRix.GroupRules.Messages
{
}
namespace CalnoRix.GroupRules.Messages.Impl
{
}
namespace CalnoRix.Security.Sessions.Exceptions
{
}
namespace CalnoRix.Security.Sessions.Impl
{
}
namespace CalnoRix.Security.Sessions.Utils
{
}
namespace CalnoRix.ZalriVio.AmazonServices
{
}
namespace CalnoRix.ZalriVio.Client.Base.SqlHandlers
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.FSDataBackup
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Factories
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.ListOfValues
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Models
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Provider
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Providers
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Proxies
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.B2BProvider
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.ValueConverters
{
}
namespace CalnoRix.ZalriVio.Client.Instructions.Parameters
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.CommonInfo
{
}
namespace CalnoRix.ZalriVio.Client.MVP.Common.Models.UpdatableConfig
{
}
namespace CalnoRix.ZalriVio.Client.MVP.Controllers.RDViewer
{
}
namespace CalnoRix.ZalriVio.Client.Monitor.Metrics
{
}
namespace CalnoRix.ZalriVio.Client.Scheduling
{
}
namespace CalnoRix.ZalriVio.Client.Streaming.Attributes
{
}
namespace CalnoRix.ZalriVio.Client.Streaming.CounterStatistics
{
}
namespace CalnoRix.ZalriVio.Client.TableCreation
{
}
namespace CalnoRix.ZalriVio.Client.WcfMonitor.Models
{
}
namespace CalnoRix.ZalriVio.Client.WcfMonitor.Service
{
}
namespace CalnoRix.ZalriVio.ClusterUploader.Security
{
}
namespace CalnoRix.ZalriVio.Common.Utilities.Environment
{
}
namespace CalnoRix.ZalriVio.Configuration.Client.Utils
{
}
namespace CalnoRix.ZalriVio.Configuration.Common.WcfBinding
{
}
namespace CalnoRix.ZalriVio.CoreComponents.CoreStorage
{
}
namespace CalnoRix.ZalriVio.Credentials
{
}
namespace CalnoRix.ZalriVio.Credentials.Encryption
{
}
namespace CalnoRix.ZalriVio.Credentials.Encryption.Readers
{
}
namespace CalnoRix.ZalriVio.Entity
{
}
namespace CalnoRix.ZalriVio.Incidents.Interfaces
{
}
namespace CalnoRix.ZalriVio.Instructions.CommandsRequests
{
}
namespace CalnoRix.ZalriVio.Instructions.DriverCommandsRequestsManager
{
}
namespace CalnoRix.ZalriVio.Instructions.Management
{
}
namespace CalnoRix.ZalriVio.Maintenance.Contracts
{
}
namespace CalnoRix.ZalriVio.MasterProxy
{
}
namespace CalnoRix.ZalriVio.Persistence.File
{
}
namespace CalnoRix.ZalriVio.ProtoData
{
}
namespace CalnoRix.ZalriVio.Routing.AWS.Client
{
}
namespace CalnoRix.ZalriVio.Routing.AWS.Client.Endpoints.Ssm
{
}
namespace CalnoRix.ZalriVio.Routing.AWS.Common
{
}
namespace CalnoRix.ZalriVio.SensorsTesting.DataContracts
{
}
namespace CalnoRix.ZalriVio.ServiceBus.BusAccountStorage
{
}
namespace CalnoRix.ZalriVio.ServiceBus.CloudServiceBusClient
{
}
namespace CalnoRix.ZalriVio.Uploader.CallDescriptorObjects
{
}
namespace CalnoRix.ZalriVio.Uploader.Common.Model
{
}
namespace CalnoRix.ZalriVio.Uploader.Common.Requests
{
}
namespace CalnoRix.ZalriVio.Uploader.Entities.Db
{
}
namespace CalnoRix.ZalriVio.Uploader.EventRecords
{
}
namespace CalnoRix.ZalriVio.Uploader.Exceptions
{
}
namespace CalnoRix.ZalriVio.Uploader.Instructions.Notifications.Progress
{
}
namespace CalnoRix.ZalriVio.Uploader.Interfaces
{
}
namespace CalnoRix.ZalriVio.Uploader.PlatformManagement
{
}
namespace CalnoRix.ZalriVio.Uploader.Utils
{
}
namespace CalnoRix.ZalriVio.UploaderManagement
{
}
namespace Calnorix.Contracts
{
}
namespace HistoricalReporting.Common
{
}
namespace Microsoft.VisualStudio.TestTools.UnitTesting
{
}
namespace Perfmon
{
}
namespace PropertyChanged
{
}
namespace SurroundCore.Net.COP.Services.AutomationState
{
}
namespace SurroundCore.Net.COP.Services.AutomationState.Client
{
}
namespace SurroundScripts.Engine.Extensions
{
}
namespace System.Data.HashFunction.CRC
{
}
namespace UserManagement.OrganizationService.Client
{
}
namespace ZalriVio.Core.ZalriVioPackage
{
}
namespace ZalriVio.ServiceDiscovery.Common.Entities
{
}
namespace libCoderDecoder.Convert
{
}
namespace libProtoWrappers.UserStats
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Updates.Helpers.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Updates.Listener
{
}
