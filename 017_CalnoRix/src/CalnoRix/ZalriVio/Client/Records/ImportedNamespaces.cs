// Namespaces that the records core's files import (the record base, the records store's
// interfaces, the repository record) but none of whose classes they use: declared so that those
// imports resolve.
namespace CalnoRix.ZalriVio.Client.ModelPrivateCloud
{
}
namespace CalnoRix.ZalriVio.LocalComputer
{
}
namespace CalnoRix.ZalriVio.Performance.Collector
{
}
namespace CalnoRix.ZalriVio.Schema.Data.SchemeIds
{
}
namespace LibCalnoRix.Core
{
}
// Namespaces that the other record, record-event, schema-field, security-policy and performance
// files import and that nothing declares (no code names them otherwise): declared so that those
// files are listed under the types they really miss.
namespace Common.Enums
{
}
namespace CalnoRix.CUTransParser
{
}
namespace CalnoRix.CommonGUI
{
}
namespace CalnoRix.CommonGUI.Administration
{
}
namespace CalnoRix.ConfigPluginPkg.Connection.Model
{
}
namespace CalnoRix.ConfigPluginPkg.ServerContracts
{
}
namespace CalnoRix.ConfigPluginPkg.Service
{
}
namespace CalnoRix.Configuration.Models.Communications
{
}
namespace CalnoRix.Configuration.Models.StoreHandlers
{
}
namespace CalnoRix.LicenseCheck
{
}
namespace CalnoRix.RecordsTable
{
}
namespace CalnoRix.Vmac.Extentions
{
}
namespace CalnoRix.Windsor
{
}
namespace CalnoRix.XYGraph
{
}
namespace CalnoRix.ZalriVio.Client.AccessControl
{
}
namespace CalnoRix.ZalriVio.Client.BaseClasses
{
}
namespace CalnoRix.ZalriVio.Client.CellValues
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Predicates
{
}
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryBatchRows
{
}
namespace CalnoRix.ZalriVio.Client.Commands.AgentAPI.Folders
{
}
namespace CalnoRix.ZalriVio.Client.ComputerTreeProtocols
{
}
namespace CalnoRix.ZalriVio.Client.Config.Convertors
{
}
namespace CalnoRix.ZalriVio.Client.ConnectionCenter
{
}
namespace CalnoRix.ZalriVio.Client.DataTypes
{
}
namespace CalnoRix.ZalriVio.Client.DataManager
{
}
namespace CalnoRix.ZalriVio.Client.Debugging
{
}
namespace CalnoRix.ZalriVio.Client.DesktopClient.Extensions
{
}
namespace CalnoRix.ZalriVio.Client.DetailsPane
{
}
namespace CalnoRix.ZalriVio.Client.DetailsView
{
}
namespace CalnoRix.ZalriVio.Client.GUI.EditMachineGroupMembersForm
{
}
namespace CalnoRix.ZalriVio.Client.GUI.OrchestrationWorkspace
{
}
namespace CalnoRix.ZalriVio.Client.HandlerExtensions
{
}
namespace CalnoRix.ZalriVio.Client.HyperApps
{
}
namespace CalnoRix.ZalriVio.Client.IServiceInterfaces
{
}
namespace CalnoRix.ZalriVio.Client.LDAPAuditing
{
}
namespace CalnoRix.ZalriVio.Client.LicensingServer
{
}
namespace CalnoRix.ZalriVio.Client.LocalUsers
{
}
namespace CalnoRix.ZalriVio.Client.MachineSetup
{
}
namespace CalnoRix.ZalriVio.Client.ManagementAgent
{
}
namespace CalnoRix.ZalriVio.Client.ManagementAppAPI.Configuration.Data
{
}
namespace CalnoRix.ZalriVio.Client.ModalDialogs
{
}
namespace CalnoRix.ZalriVio.Client.MonitoredMetrics
{
}
namespace CalnoRix.ZalriVio.Client.Packs
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.LocalDBStores
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.PGResultProcessor
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.SQLite
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.SchemaEntry
{
}
namespace CalnoRix.ZalriVio.Client.Records.Hypervisors.Visitors
{
}
namespace CalnoRix.ZalriVio.Client.Records.ManagementBackup
{
}
namespace CalnoRix.ZalriVio.Client.Records.Shadowing
{
}
namespace CalnoRix.ZalriVio.Client.Records.hypervisorConfigurationHandler
{
}
namespace CalnoRix.ZalriVio.Client.RemoteExecutionV2.Client
{
}
namespace CalnoRix.ZalriVio.Client.ResourceConnectionStates
{
}
namespace CalnoRix.ZalriVio.Client.SchemaFields.MicroSoft.SCVMM
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Enforcers
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Enforcers.ExtensionConnection
{
}
namespace CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyTypes
{
}
namespace CalnoRix.ZalriVio.Client.StateHandling
{
}
namespace CalnoRix.ZalriVio.Client.Updater
{
}
namespace CalnoRix.ZalriVio.Client.UserInterface
{
}
namespace CalnoRix.ZalriVio.Client.VCenter
{
}
namespace CalnoRix.ZalriVio.Client.cuXenDesktop
{
}
namespace CalnoRix.ZalriVio.ColumnSet.Columns.ProductionServer
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.ExtensionsConfiguration.Hypervisor
{
}
namespace CalnoRix.ZalriVio.ConnectionMonitor
{
}
namespace CalnoRix.ZalriVio.CoreService
{
}
namespace CalnoRix.ZalriVio.DBAccess
{
}
namespace CalnoRix.ZalriVio.Downstream.Client
{
}
namespace CalnoRix.ZalriVio.EventLogger
{
}
namespace CalnoRix.ZalriVio.EventMgmt
{
}
namespace CalnoRix.ZalriVio.Incidents.MasterObservations
{
}
namespace CalnoRix.ZalriVio.IndexNodes
{
}
namespace CalnoRix.ZalriVio.Infra
{
}
namespace CalnoRix.ZalriVio.MasterClient
{
}
namespace CalnoRix.ZalriVio.Pipeline
{
}
namespace CalnoRix.ZalriVio.Schema.VirtualTableTools
{
}
namespace CalnoRix.ZalriVio.Shadowing
{
}
namespace CalnoRix.ZalriVio.Shadowing.Messaging
{
}
namespace CalnoRix.ZalriVio.Store.DataProviders.Common
{
}
namespace CalnoRix.ZalriVio.Store.MachineSetup
{
}
namespace CalnoRix.ZalriVio.UI.AppWindow
{
}
namespace CalnoRix.ZalriVio.UI.ItemControls
{
}
namespace CalnoRix.ZalriVio.VMwareClient
{
}
namespace CalnoRix.ZalriVio.VirtualTables
{
}
namespace CalnoRix.ZalriVio.ZalriVioServices
{
}
namespace CalnoRix.ZalriVio.ZalriVio_cloud.MasterService
{
}
namespace CalnoRix.ZalriVioPhd
{
}
namespace CalnoRix.ZalriVioTasks
{
}
namespace ZalriVio.ConfigurationModels.ConversationalAI
{
}
namespace ZalriVio.ConfigurationModels.InternalModels.Records
{
}
namespace ZalriVio.ConfigurationModels.InternalModels.Records.Folders
{
}
namespace ZalriVio.ConfigurationModels.MDM
{
}
namespace ZalriVio.ConfigurationModels.Models.AuditPolicy
{
}
namespace ZalriVio.Mechanics.Common
{
}
namespace ZalriVio.PowerShell.Common.ScriptBlockResults
{
}
namespace ZalriVio.TaskProgressLauncher
{
}
namespace ZalriVio.WebSocket.MicroServices.Common.Extensions
{
}
namespace paClient.Core.TrayMonitor
{
}
// Namespaces that the records' stress configuration adapter imports and that nothing declares
// (it names none of their classes): declared so that it is listed under the types it really misses.
namespace paClient.Core.Common
{
}
namespace paClient.Core.Common.Helper
{
}
namespace paClient.Core.Consts
{
}
namespace paClient.Core.MetricInfo
{
}
namespace paClient.Core.RecordTraits
{
}
namespace paClient.Core.UserData
{
}
namespace paClient.Core.VMStudio
{
}
namespace paClient.Core.WebAccessManagement.ClientSideResourceManager
{
}
namespace paClient.Core.WebAccessManagement.License
{
}
namespace CalnoRix.ZalriVio.Client.Properties
{
}
namespace CalnoRix.ZalriVio.Client.Records.BaseTypes
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.Interface
{
}
namespace CalnoRix.ZalriVio.Client.Records.Traits
{
}
namespace CalnoRix.ZalriVio.Metrics.Interfaces
{
}
namespace CalnoRix.ZalriVio.Store.osClient
{
}
namespace CalnoRix.FormulaEng
{
}
namespace CalnoRix.FormulaEng.BaseTypes
{
}
// Namespaces that the machine owner id and the record update event import and that nothing
// declares (no code names them otherwise): declared so that those imports resolve.
namespace CalnoRix.ZalriVio.Device
{
}
namespace CalnoRix.ZalriVio.Grid
{
}
namespace CalnoRix.ZalriVio.Schema.Entity
{
}
namespace CalnoRix.ZalriVio.Schema.Fields
{
}
// Namespaces that the records, schema, cache, folders and view-model files import and that nothing
// declares: declared so that the imports resolve and each file is listed under what it really misses.
namespace CUCrypt
{
}
namespace CUSDKExtension.Entities
{
}
namespace CUSDKExtension.Enums
{
}
namespace CalnoRix.CSharp.Extensions
{
}
namespace CalnoRix.CSharp.Rendezvous
{
}
namespace CalnoRix.Common.Abstract
{
}
namespace CalnoRix.Common.Collections
{
}
namespace CalnoRix.Common.Exceptions
{
}
namespace CalnoRix.Common.Helpers
{
}
namespace CalnoRix.Common.Lib
{
}
namespace CalnoRix.Common.Schema
{
}
namespace CalnoRix.Common.Statistics
{
}
namespace CalnoRix.Communication.Protocol.Cordio.Instructions
{
}
namespace CalnoRix.Configuration.Models.Actions
{
}
namespace CalnoRix.Configuration.Sections
{
}
namespace CalnoRix.GroupRules
{
}
namespace CalnoRix.Linq
{
}
namespace CalnoRix.TraceProvider
{
}
namespace CalnoRix.UMPrivateCloud.Collections
{
}
namespace CalnoRix.ZalriVio.AWS.Configuration
{
}
namespace CalnoRix.ZalriVio.AWS.Enums
{
}
namespace CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction
{
}
namespace CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules
{
}
namespace CalnoRix.ZalriVio.Azure.Configuration
{
}
namespace CalnoRix.ZalriVio.Azure.Enums
{
}
namespace CalnoRix.ZalriVio.Azure.Models
{
}
namespace CalnoRix.ZalriVio.Client.COM
{
}
namespace CalnoRix.ZalriVio.Client.Commands.Publisher.Folders.Models
{
}
namespace CalnoRix.ZalriVio.Client.Common.Records
{
}
namespace CalnoRix.ZalriVio.Client.Common.Records.StatRecords
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.AVD
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.Applications
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.AzureRootStructures
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.Computers
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.Containers
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.HDX
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.Hosts
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.LoadBalancers
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.Machines
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.Processes
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.Sessions
{
}
namespace CalnoRix.ZalriVio.Client.DAL.Data.Storage
{
}
namespace CalnoRix.ZalriVio.Client.DBManager
{
}
namespace CalnoRix.ZalriVio.Client.DataCollectors
{
}
namespace CalnoRix.ZalriVio.Client.DataView.Grids
{
}
namespace CalnoRix.ZalriVio.Client.DataView.Persistence
{
}
namespace CalnoRix.ZalriVio.Client.FilterSnapshotsExtensions
{
}
namespace CalnoRix.ZalriVio.Client.GUI.Management
{
}
namespace CalnoRix.ZalriVio.Client.IncidentsManagement
{
}
namespace CalnoRix.ZalriVio.Client.Objects.Entities
{
}
namespace CalnoRix.ZalriVio.Client.Objects.Entities.Converters
{
}
namespace CalnoRix.ZalriVio.Client.Objects.GUI.Reporter
{
}
namespace CalnoRix.ZalriVio.Client.Observables.Enums
{
}
namespace CalnoRix.ZalriVio.Client.Records.Abstractions
{
}
namespace CalnoRix.ZalriVio.Client.Records.Associations.Requests
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.Collections
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.Procedures
{
}
namespace CalnoRix.ZalriVio.Client.Records.DB.Procedures.OrgSettings
{
}
namespace CalnoRix.ZalriVio.Client.Records.Migration
{
}
namespace CalnoRix.ZalriVio.Client.Records.TopConsumers
{
}
namespace CalnoRix.ZalriVio.Client.Records.Vcenter
{
}
namespace CalnoRix.ZalriVio.Client.Station
{
}
namespace CalnoRix.ZalriVio.Client.TreeItems.XenDesktop
{
}
namespace CalnoRix.ZalriVio.Client.Views.GridView.Table
{
}
namespace CalnoRix.ZalriVio.Client.Views.GridView.Traverser.Viewer
{
}
namespace CalnoRix.ZalriVio.Client.WcfMonitor.Models
{
}
namespace CalnoRix.ZalriVio.Configuration.Common.Client
{
}
namespace CalnoRix.ZalriVio.ConfigurationModels.Impl
{
}
namespace CalnoRix.ZalriVio.CoreComponents.Dialogs
{
}
namespace CalnoRix.ZalriVio.EventBus
{
}
namespace CalnoRix.ZalriVio.HistoricalCache
{
}
namespace CalnoRix.ZalriVio.HistoricalCache.Interfaces
{
}
namespace CalnoRix.ZalriVio.Hypervisors.GPU
{
}
namespace CalnoRix.ZalriVio.Hypervisors.Horizon
{
}
namespace CalnoRix.ZalriVio.Incidents.Models
{
}
namespace CalnoRix.ZalriVio.Incidents.Transport
{
}
namespace CalnoRix.ZalriVio.Instructions.Misc
{
}
namespace CalnoRix.ZalriVio.Master.GUI.MachineGroup
{
}
namespace CalnoRix.ZalriVio.MasterService.Contracts.DataMergingService
{
}
namespace CalnoRix.ZalriVio.MasterService.Contracts.Datasets
{
}
namespace CalnoRix.ZalriVio.MasterService.Contracts.FolderTreeSync
{
}
namespace CalnoRix.ZalriVio.Models.Api
{
}
namespace CalnoRix.ZalriVio.Monitor.DataMerging.FileProcessors.FolderTreeSync.ExtensionInteraction
{
}
namespace CalnoRix.ZalriVio.Monitor.Tools
{
}
namespace CalnoRix.ZalriVio.Mtd
{
}
namespace CalnoRix.ZalriVio.Schema.Abstractions
{
}
namespace CalnoRix.ZalriVio.Schema.Attributes
{
}
namespace CalnoRix.ZalriVio.Schema.Cache
{
}
namespace CalnoRix.ZalriVio.Schema.Common.Adapters
{
}
namespace CalnoRix.ZalriVio.Schema.Entities
{
}
namespace CalnoRix.ZalriVio.Schema.Equality
{
}
namespace CalnoRix.ZalriVio.Schema.Properties.Extended
{
}
namespace CalnoRix.ZalriVio.Schema.References
{
}
namespace CalnoRix.ZalriVio.Schema.Serialization
{
}
namespace CalnoRix.ZalriVio.Schema.SessionData
{
}
namespace CalnoRix.ZalriVio.Schema.Sources
{
}
namespace CalnoRix.ZalriVio.Schema.TableLayoutStore.Constraints
{
}
namespace CalnoRix.ZalriVio.Store.Interfaces.Client
{
}
namespace CalnoRix.ZalriVio.Store.Tables
{
}
namespace CalnoRix.ZalriVio.Telegrams
{
}
namespace CalnoRix.ZalriVio.UI.AD
{
}
namespace CalnoRix.ZalriVio.UI.Commands
{
}
namespace CalnoRix.ZalriVioEvents.Interfaces
{
}
namespace Common.Constants
{
}
namespace Common.Core.Enums
{
}
namespace DBEntities
{
}
namespace EnumsNS
{
}
namespace GeneralUtilsObjectModel
{
}
namespace Granit.XPerienceGlobals
{
}
namespace HorizonServices
{
}
namespace Infralution.Localization.Wpf
{
}
namespace LibForefront.LibOSUtil
{
}
namespace LicenseProtection
{
}
namespace ODSGeneral
{
}
namespace ProtosMessages
{
}
namespace TypeEnums
{
}
namespace ZalriVio.Client.Base.Contracts.WebSocket
{
}
namespace ZalriVio.Client.Enums
{
}
namespace ZalriVio.Common.API.Enums
{
}
namespace ZalriVio.ConfigurationModels.Enum
{
}
namespace ZalriVio.ConfigurationModels.Enums
{
}
namespace ZalriVio.ConfigurationModels.Exceptions
{
}
namespace ZalriVio.PowerShell.Common.Extensions
{
}
namespace ZalriVio.PowerShell.Common.Models
{
}
namespace ZalriVio.PowerShell.Common.Objects
{
}
namespace ZalriVio.ServiceDiscovery.Common.ADObjectsOrganizer
{
}
namespace ZalriVio.ServiceDiscovery.Common.Types
{
}
namespace ZalriVio.ServiceDiscovery.SchemaCondition.Contracts
{
}
namespace ZalriVio.UM.Contracts.Users.Enums
{
}
namespace ZalriVio.UM.Contracts.Users.Models
{
}
namespace ZalriVio.UserManagement.Contracts.Members
{
}
namespace ZalriVio.UserManagement.Contracts.Models
{
}
namespace ZalriVio.UserManagement.Contracts.Users.Model
{
}
namespace ZalriVioEvents.Lib.Interfaces
{
}
namespace paClient.Core.Artifactory.Consts
{
}
namespace paClient.Core.Menu
{
}
namespace paClient.Core.Stats
{
}
namespace paClient.Core.UI.DBAccess
{
}
namespace paClient.Core.UI.Database
{
}
namespace paClient.Core.UI.Database.Models
{
}
namespace paClient.Core.UI.OrganizationTree.ServiceCheck
{
}
namespace paClient.Core.UI.RightPanel.CumulativePanel
{
}
namespace paClient.Core.UI.RightPanel.DetailPanel
{
}
namespace paClientCore
{
}
namespace paDBAccessor
{
}
namespace paDBAccessor.DTO
{
}
namespace paRemoteContent
{
}
namespace paTools.CommunicationInterface.CalnoRixServer
{
}
namespace paTools.CommunicationInterface.CalnoRixServer.paRDAccessor
{
}
namespace paUtils.Messages
{
}
namespace sxCommon.Security
{
}
