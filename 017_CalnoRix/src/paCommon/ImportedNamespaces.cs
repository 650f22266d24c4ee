// Namespaces of the paCommon library that files import: declared so that those imports resolve.
namespace paCommon
{
}
namespace paCommon.CalnoRixCommon.Core.Utils
{
}
namespace paCommon.Client.Core.Helpers
{
}
namespace paCommon.Core
{
}
namespace paCommon.Core.Agent
{
}
namespace paCommon.Core.Artifactory
{
}
namespace paCommon.Core.Auth
{
}
namespace paCommon.Core.Cache
{
}
namespace paCommon.Core.CbcoExtensions
{
}
namespace paCommon.Core.Client.Items
{
}
namespace paCommon.Core.Common
{
}
namespace paCommon.Core.ComputerTypes
{
}
namespace paCommon.Core.ConfigStore
{
}
namespace paCommon.Core.Configuration.Interfaces
{
}
namespace paCommon.Core.Configurations
{
}
namespace paCommon.Core.Configurations.Server
{
}
namespace paCommon.Core.Connections
{
}
namespace paCommon.Core.DB
{
}
namespace paCommon.Core.DB.Connectors.SDE.SessionDNA
{
}
namespace paCommon.Core.Data.AutoScale
{
}
namespace paCommon.Core.Entities
{
}
namespace paCommon.Core.Enums
{
}
namespace paCommon.Core.Extensions
{
}
namespace paCommon.Core.Factories
{
}
namespace paCommon.Core.HelperClasses
{
}
namespace paCommon.Core.Helpers
{
}
namespace paCommon.Core.Infra
{
}
namespace paCommon.Core.Installation
{
}
namespace paCommon.Core.InventoryController
{
}
namespace paCommon.Core.LDAP
{
}
namespace paCommon.Core.LicensingModels
{
}
namespace paCommon.Core.Logger
{
}
namespace paCommon.Core.Logging
{
}
namespace paCommon.Core.Logging.Unity
{
}
namespace paCommon.Core.MVC.Configurable
{
}
namespace paCommon.Core.MasterService.Communication
{
}
namespace paCommon.Core.MasterService.Communication.Synthetics
{
}
namespace paCommon.Core.Messages.PA.LiveSize
{
}
namespace paCommon.Core.Messages.PA.ScheduledReports
{
}
namespace paCommon.Core.Messages.PA.Settings
{
}
namespace paCommon.Core.Misc
{
}
namespace paCommon.Core.Models
{
}
namespace paCommon.Core.Models.Common
{
}
namespace paCommon.Core.Models.Common.DataContracts
{
}
namespace paCommon.Core.Models.RepositoryEntities.Assign
{
}
namespace paCommon.Core.Models.RepositoryEntities.CloudProvider
{
}
namespace paCommon.Core.Models.RepositoryEntities.Environment
{
}
namespace paCommon.Core.NsLookup
{
}
namespace paCommon.Core.OsHelpers
{
}
namespace paCommon.Core.Passwords
{
}
namespace paCommon.Core.Providers
{
}
namespace paCommon.Core.Records
{
}
namespace paCommon.Core.RemoteContent
{
}
namespace paCommon.Core.RepositoryTree
{
}
namespace paCommon.Core.SCOM
{
}
namespace paCommon.Core.ScriptBasedActions.Zalrivio
{
}
namespace paCommon.Core.Security
{
}
namespace paCommon.Core.SecurityPolicy
{
}
namespace paCommon.Core.ServiceDiscovery
{
}
namespace paCommon.Core.Services.HostAuthentication
{
}
namespace paCommon.Core.Sites
{
}
namespace paCommon.Core.Solve.Credentials
{
}
namespace paCommon.Core.Sound
{
}
namespace paCommon.Core.StaticStoreProviders
{
}
namespace paCommon.Core.StatusManagement
{
}
namespace paCommon.Core.Tamanegi
{
}
namespace paCommon.Core.Tasks
{
}
namespace paCommon.Core.TelemetryTracking
{
}
namespace paCommon.Core.TypeExtensions
{
}
namespace paCommon.Core.Types
{
}
namespace paCommon.Core.Utilities
{
}
namespace paCommon.Core.Utils
{
}
namespace paCommon.Core.Utils.Collections
{
}
namespace paCommon.Core.Utils.DateTimeExtensions
{
}
namespace paCommon.Core.Utils.Enums.EnumExtensions
{
}
namespace paCommon.Core.Utils.Exceptions
{
}
namespace paCommon.Core.Utils.NumericExtensions
{
}
namespace paCommon.Core.Utils.Serialization
{
}
namespace paCommon.Core.Utils.Serialization.Exceptions
{
}
namespace paCommon.Core.Utils.StringExtensions
{
}
namespace paCommon.Core.Utils.Threading
{
}
namespace paCommon.Core.Utils.Validation
{
}
namespace paCommon.Core.Virtualization
{
}
namespace paCommon.Core.Windsor
{
}
namespace paCommon.Core.data
{
}
namespace paCommon.Dialogs
{
}
namespace paCommon.Enums
{
}
namespace paCommon.Enums.Security
{
}
namespace paCommon.Extensions
{
}
namespace paCommon.Implementations.Security
{
}
namespace paCommon.Interfaces
{
}
namespace paCommon.Interfaces.ClientTools
{
}
namespace paCommon.Interfaces.PakAdmin
{
}
namespace paCommon.Interfaces.Process
{
}
namespace paCommon.Interfaces.Recording
{
}
namespace paCommon.Interfaces.SessionProcessing
{
}
namespace paCommon.Models
{
}
namespace paCommon.Models.Metrics
{
}
namespace paCommon.Records
{
}
namespace paCommon.Shared.UMPrivateCloud.Lib
{
}
namespace paCommon.TelemetryTracking
{
}
namespace paCommon.UserManagement.Core
{
}
namespace paCommon.UserManagement.Core.Auditing
{
}
namespace paCommon.UserManagement.Core.Authentication
{
}
namespace paCommon.WebSockets.DBEvents
{
}
namespace paCommon.lib.Data.Records.Associations
{
}
namespace paCommonCore
{
}
