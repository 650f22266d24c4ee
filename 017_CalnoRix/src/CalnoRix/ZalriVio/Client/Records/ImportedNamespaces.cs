// Namespaces that the records core's files import (the record base, the records store's
// interfaces, the repository record) but none of whose classes they use: declared so that those
// imports resolve.
namespace CalnoRix.ZalriVio.Client.ModelPrivateCloud
{
}
namespace CalnoRix.ZalriVio.EntityTypes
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
