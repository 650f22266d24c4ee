// Namespaces that the console's files import but that hold none of the classes they use: declared
// so that those imports resolve.
namespace CalnoRix.ActionJobs
{
}
namespace CalnoRix.Agent.Common
{
}
namespace CalnoRix.Agent.General
{
}
namespace CalnoRix.Agent.Messages.CalnoRixService
{
}
namespace CalnoRix.Common.Additional_Methods
{
}
namespace CalnoRix.Common.ContentTypes
{
}
namespace CalnoRix.Common.Dictionaries
{
}
namespace CalnoRix.CommonLIB
{
}
namespace CalnoRix.Configuration.FollowupAction
{
}
namespace CalnoRix.Controls.FileMaster
{
}
namespace CalnoRix.Core.ADMDynamicRules
{
}
namespace CalnoRix.Core.CalnoRix.Nullables
{
}
namespace CalnoRix.Core.SxVersion
{
}
namespace CalnoRix.Designers
{
}
namespace CalnoRix.FileMasterFSP
{
}
namespace CalnoRix.FileMasterModel
{
}
namespace CalnoRix.FileMasterUI.ControlObjects
{
}
namespace CalnoRix.FileMasterUI.Definitions
{
}
namespace CalnoRix.FileMasterUI.Dialogs.Forms
{
}
namespace CalnoRix.FileMasterUI.Interfaces
{
}
namespace CalnoRix.FileMasterUI.UC
{
}
namespace CalnoRix.FileMasterUI.Utils
{
}
namespace CalnoRix.General.ReadmeCustomizationLogic
{
}
namespace CalnoRix.General.SpinLocks
{
}
namespace CalnoRix.LIB
{
}
namespace CalnoRix.LogParser
{
}
namespace CalnoRix.Management
{
}
namespace CalnoRix.MasterService
{
}
namespace CalnoRix.Messengers
{
}
namespace CalnoRix.NativeMethods
{
}
namespace CalnoRix.RegMasterRunAgent
{
}
namespace CalnoRix.RegMasterShared.ResponseObjects
{
}
namespace CalnoRix.Services.IDManager
{
}
namespace CalnoRix.SmartConfig
{
}
namespace CalnoRix.UMPrivateCloudLib
{
}
namespace CalnoRix.ZalriVio.AccessPolicy
{
}
namespace CalnoRix.ZalriVio.Client.Adapters
{
}
namespace CalnoRix.ZalriVio.Client.AddSessionDialog
{
}
namespace CalnoRix.ZalriVio.Client.Interfaces.GridData
{
}
namespace CalnoRix.ZalriVio.Client.LoginSSO
{
}
namespace CalnoRix.ZalriVio.Client.NCModels
{
}
namespace CalnoRix.ZalriVio.Client.Records.AzureComputer
{
}
namespace CalnoRix.ZalriVio.Client.Records.Office365
{
}
namespace CalnoRix.ZalriVio.Client.SchemesHost
{
}
namespace CalnoRix.ZalriVio.Client.ServerWS
{
}
namespace CalnoRix.ZalriVio.Client.SrvicesImpl
{
}
namespace CalnoRix.ZalriVio.Client.UI.MenuBar
{
}
namespace CalnoRix.ZalriVio.Client.UIEntities
{
}
namespace CalnoRix.ZalriVio.Client.UMClient
{
}
namespace CalnoRix.ZalriVio.Client.Vsan
{
}
namespace CalnoRix.ZalriVio.Client.WCFServices
{
}
namespace CalnoRix.ZalriVio.Client.WcfMonitor.WcfClient
{
}
namespace CalnoRix.ZalriVio.CloudService
{
}
namespace CalnoRix.ZalriVio.CodeManagement
{
}
namespace CalnoRix.ZalriVio.Common.LTH
{
}
namespace CalnoRix.ZalriVio.Common.UiControls
{
}
namespace CalnoRix.ZalriVio.CoreComponents.EntityNotification
{
}
namespace CalnoRix.ZalriVio.CoreComponents.ManageProperties
{
}
namespace CalnoRix.ZalriVio.ExtentionEvents
{
}
namespace CalnoRix.ZalriVio.HelperLibs
{
}
namespace CalnoRix.ZalriVio.HorizonView
{
}
namespace CalnoRix.ZalriVio.Incidents.Logic.Definitions
{
}
namespace CalnoRix.ZalriVio.Instructions.Logic.Definitions
{
}
namespace CalnoRix.ZalriVio.Interoperability
{
}
namespace CalnoRix.ZalriVio.LicenseServices
{
}
namespace CalnoRix.ZalriVio.LicenseUi
{
}
namespace CalnoRix.ZalriVio.SBAScripting
{
}
namespace CalnoRix.ZalriVio.ScriptBasedActions.Domain.CommandBuilder
{
}
namespace CalnoRix.ZalriVio.SmartGroups
{
}
namespace CalnoRix.ZalriVio.StressSimulation
{
}
namespace CalnoRix.ZalriVio.SyncReg
{
}
namespace CalnoRix.ZalriVio.SystemManagement
{
}
namespace CalnoRix.ZalriVio.Taggers
{
}
namespace CalnoRix.ZalriVio.UI.Instructions
{
}
namespace CalnoRix.ZalriVio.WindowsManager
{
}
namespace CalnoRix.ZalriVio.ZalriVioNC
{
}
namespace Dashboards.ProgressDialogs
{
}
namespace Dashboards.Shared.Action_Engine
{
}
namespace Dashboards.Shared.ApplicationLayer
{
}
namespace Dashboards.Shared.DebugUtils
{
}
namespace Dashboards.WinControls
{
}
namespace LicenseGui
{
}
namespace LicenseWS
{
}
namespace MasterUICallsDirector
{
}
namespace SxLoadTimeTrace
{
}
namespace THTools
{
}
namespace ZalriVio.Common.BugReport
{
}
namespace ZalriVio.Common.Enums.RootFolder
{
}
namespace ZalriVio.Common.EventHandlers
{
}
namespace ZalriVio.TrayMessage
{
}
namespace ZalriVio.Workspaces.Common.UI.Layout.VisualElements
{
}
namespace ZalriVio.Workspaces.Common.UI.SupportZalriVioRssFeeds
{
}
namespace libServices
{
}
namespace libUMGUI
{
}
namespace paClient.CLM
{
}
namespace paConsole.UI.AWS.Sync.CustomControls
{
}
namespace paConsole.UI.AccessPolicy
{
}
namespace paConsole.UI.ActionsUIComponents.RegistrySettings
{
}
namespace paConsole.UI.ActionsUIComponents.Regsitry
{
}
namespace paConsole.UI.Appliances
{
}
namespace paConsole.UI.AuditingReporting
{
}
namespace paConsole.UI.AzureERAlerts
{
}
namespace paConsole.UI.BestPractices.Checklist
{
}
namespace paConsole.UI.CloudManagement
{
}
namespace paConsole.UI.CompaniesSummary
{
}
namespace paConsole.UI.ConfigurationSetting
{
}
namespace paConsole.UI.Controllers.ControllersMenu
{
}
namespace paConsole.UI.DXSessionTimeOut
{
}
namespace paConsole.UI.Dialogs.DeploymentRules
{
}
namespace paConsole.UI.Dialogs.DrillDowns
{
}
namespace paConsole.UI.Dialogs.ExtensionsSettings
{
}
namespace paConsole.UI.Dialogs.drilldown
{
}
namespace paConsole.UI.Dialogs.netScaler
{
}
namespace paConsole.UI.ElvaVelLicenseManagement
{
}
namespace paConsole.UI.FoldersTree
{
}
namespace paConsole.UI.FrameProvider
{
}
namespace paConsole.UI.GoogleCloud
{
}
namespace paConsole.UI.HorizonCloud
{
}
namespace paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler
{
}
namespace paConsole.UI.IncidentTriggers.SortTriggers
{
}
namespace paConsole.UI.LinksMng
{
}
namespace paConsole.UI.ListsDataCollection
{
}
namespace paConsole.UI.ObjectTreeUIComponents
{
}
namespace paConsole.UI.PublicCloud.ApplicationLoginService
{
}
namespace paConsole.UI.ResourcesMonitoring
{
}
namespace paConsole.UI.TreeOperations
{
}
namespace paConsole.UI.UserContextManagement
{
}
namespace paConsole.UI.WarningForUserSession
{
}
namespace paConsole.UI.WebService.GUI.IncidentsGUI
{
}
namespace paConsole.UI.XenDesktop.UAG.UagPlugIn
{
}
namespace paConsole.UI.XenDesktop.XDService
{
}
namespace paConsole.UI.actions.ActionsUIComponents
{
}
namespace paConsole.UI.ucMainViewTreeSystem
{
}
namespace paCore.Utilities
{
}
namespace paGUITools.utils
{
}
namespace paSetupLogicLayer
{
}
namespace sZalriVio.UI.ActionsUIComponents
{
}
namespace xCommon
{
}
