// Namespaces that the console's instruction handlers, dashboards' screens and common controls import
// but that hold none of the classes they use: declared so that those imports resolve.
namespace CalnoRix.Agent.Common
{
}
namespace CalnoRix.Agent.General
{
}
namespace CalnoRix.Agent.Messages
{
}
namespace CalnoRix.Agent.Messages.CalnoRixService
{
}
namespace CalnoRix.Common.Dictionaries
{
}
namespace CalnoRix.Designers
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
namespace CalnoRix.Management
{
}
namespace CalnoRix.MasterService
{
}
namespace CalnoRix.RegMasterShared.ResponseObjects
{
}
namespace CalnoRix.ZalriVio.Client.Adapters
{
}
namespace CalnoRix.ZalriVio.Incidents.Logic
{
}
namespace CalnoRix.ZalriVio.Incidents.Logic.Definitions
{
}
namespace CalnoRix.ZalriVio.Instructions.Logic
{
}
namespace CalnoRix.ZalriVio.Instructions.Logic.Definitions
{
}
namespace CalnoRix.ZalriVio.UI.Instructions
{
}
namespace paConsole.UI.actions.ActionsUIComponents
{
}
namespace paGUITools.utils
{
}
namespace sZalriVio.UI.ActionsUIComponents
{
}
namespace ZalriVio.Common.EventHandlers
{
}
namespace ZalriVio.Workspaces.Common.UI.Layout.VisualElements
{
}
namespace ZalriVio.Workspaces.Common.UI.SupportZalriVioRssFeeds
{
}
