// Namespaces that the PowerShell server's files import (configuration service parts, monitor setup, triggers)
// but none of whose classes they use: declared so that those imports resolve.
namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain.Desktop
{
}
namespace CalnoRix.Core.CalnoRix.Crypto.Utils
{
}
namespace CalnoRix.UMPrivateCloud.Lib.SessionProviders
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Registration
{
}
namespace CalnoRix.ZalriVio.Client.Common.Components
{
}
namespace CalnoRix.ZalriVio.Client.EUC_Connections.Share
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Impl
{
}
namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models.SyncState
{
}
namespace CalnoRix.ZalriVio.Client.Infra.AWS
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure.Logic.Auth
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure.Logic.Auth.Models
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure.Logic.EventHub
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Azure.Service
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Client
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Client.AzureVMSync
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Client.VMSync.Azure.Auth
{
}
namespace CalnoRix.ZalriVio.Client.Infra.Client.VMSync.Azure.Auth.Models
{
}
namespace CalnoRix.ZalriVio.Client.Infra.OperatingSystem
{
}
namespace CalnoRix.ZalriVio.Client.Infra.vCenter
{
}
namespace CalnoRix.ZalriVio.Client.Ioc
{
}
namespace CalnoRix.ZalriVio.Client.Ioc.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.Licensing.Interfaces
{
}
namespace CalnoRix.ZalriVio.Client.Local.Store
{
}
namespace CalnoRix.ZalriVio.Client.Records.EUC
{
}
namespace CalnoRix.ZalriVio.Client.Records.EUC.Settings
{
}
namespace CalnoRix.ZalriVio.Client.Records.EUC.Triggers
{
}
namespace CalnoRix.ZalriVio.Client.Records.vCenter
{
}
namespace CalnoRix.ZalriVio.Client.Schedules
{
}
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Service
{
}
namespace CalnoRix.ZalriVio.Client.Triggers.Events
{
}
namespace CalnoRix.ZalriVio.Client.Triggers.Events.EventWithAction
{
}
namespace CalnoRix.ZalriVio.Contracts.Triggers
{
}
namespace CalnoRix.ZalriVio.CoreComponents.ConfigurationProvider
{
}
namespace CalnoRix.ZalriVio.Incidents.Triggers
{
}
namespace CalnoRix.ZalriVio.Store.Account_Management
{
}
namespace ZalriVio.Alerts.Contracts
{
}
namespace ZalriVio.AzureUtil
{
}
namespace ZalriVio.CloudFormationTool
{
}
namespace ZalriVio.Common.Core.API
{
}
namespace ZalriVio.Common.Core.API.DetailedProgress
{
}
namespace ZalriVio.Common.Core.Report
{
}
namespace ZalriVio.Common.Entities
{
}
namespace ZalriVio.ComputersProvider
{
}
namespace ZalriVio.ConfigClient.ConfigurationModels
{
}
namespace ZalriVio.Configuration.Web
{
}
namespace ZalriVio.Configuration.Web.Client
{
}
namespace ZalriVio.ConfigurationModels.Models.ChangesLock
{
}
namespace ZalriVio.ConfigurationModels.Models.Design
{
}
namespace ZalriVio.ConfigurationModels.Models.Exports
{
}
namespace ZalriVio.ConfigurationModels.Models.Incidents
{
}
namespace ZalriVio.ConfigurationModels.Models.Organization
{
}
namespace ZalriVio.ConfigurationModels.Models.Sites
{
}
namespace ZalriVio.ConfigurationModels.Models.Triggers.Records
{
}
namespace ZalriVio.ConfigurationModels.Models.Triggers.Records.RecordTypes
{
}
namespace ZalriVio.ConfigurationModels.Serialization.JsonSchema
{
}
namespace ZalriVio.ConfigurationModels.Validation.JsonSchema
{
}
namespace ZalriVio.Core.Trace
{
}
namespace ZalriVio.DataCollectorBL.BLCommon
{
}
namespace ZalriVio.Hypervisors.CommonDataStructures
{
}
namespace ZalriVio.Hypervisors.Tester
{
}
namespace ZalriVio.PowerShell.Common.Configuration.Service
{
}
namespace ZalriVio.PowerShell.Common.Constants
{
}
namespace ZalriVio.PowerShell.Common.Contract.CloudDataCenter.Connection
{
}
namespace ZalriVio.PowerShell.Common.Contract.Configuration
{
}
namespace ZalriVio.PowerShell.Common.Contract.Configuration.Exports
{
}
namespace ZalriVio.PowerShell.Common.Contract.Configuration.Incidents
{
}
namespace ZalriVio.PowerShell.Common.Contract.GPU
{
}
namespace ZalriVio.PowerShell.Common.Contract.KeyChain
{
}
namespace ZalriVio.PowerShell.Common.Contract.NortaLor.Interface
{
}
namespace ZalriVio.PowerShell.Common.Contract.TriggerTemplates
{
}
namespace ZalriVio.PowerShell.Common.Contract.Triggers.Records
{
}
namespace ZalriVio.PowerShell.Common.Contract.Triggers.Records.RecordTypesData
{
}
namespace ZalriVio.PowerShell.Common.Contract.TriggersAddOn
{
}
namespace ZalriVio.PowerShell.Common.Extentions
{
}
namespace ZalriVio.PowerShell.Common.Interfaces.GpuMonitoring
{
}
namespace ZalriVio.PowerShell.Common.Mapping
{
}
namespace ZalriVio.PowerShell.Common.Requests.Configuration
{
}
namespace ZalriVio.PowerShell.Common.Schedule
{
}
namespace ZalriVio.PowerShell.Common.ServiceErrors
{
}
namespace ZalriVio.PowerShell.Common.Sites
{
}
namespace ZalriVio.PowerShell.Configuration.Data
{
}
namespace ZalriVio.PowerShell.Server.Constants
{
}
namespace ZalriVio.PowerShell.Server.Elements
{
}
namespace ZalriVio.PowerShell.Server.Extensions
{
}
namespace ZalriVio.PowerShell.Server.Extenstions
{
}
namespace ZalriVio.PowerShell.Server.TriggerConditionParser
{
}
namespace ZalriVio.ServiceDiscovery.Agents
{
}
namespace ZalriVio.Tools.WebSocket.Client
{
}
namespace ZalriVio.UM.ShadowAccounts.Client.Configuration
{
}
namespace ZalriVio.UserManagement.Services
{
}
namespace ZalriVio.WebSocket.Client.Common
{
}
namespace ZalriVio.WebSocket.Client.Contract.Configuration
{
}
namespace ZalriVio.WebSocket.Client.Messaging
{
}
namespace ZalriVio.WebSocket.Client.Util
{
}
namespace ZalriVio.WebSocket.Common.Client
{
}
namespace ZalriVio.WebSocket.Common.DataContracts.Config
{
}
namespace AzureCommon.AzureData
{
}
namespace AzureCommon.AzureObjects
{
}
namespace ZalriVio.PowerShell.Common.Service
{
}
namespace ZalriVio.PowerShell.Common.Contract.IncidentTrigger
{
}
