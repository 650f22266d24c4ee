// Namespaces of these common libraries that files import: declared so that those imports resolve.
namespace CalnoRix.Logging
{
}
namespace libCalnoRixCommon
{
}
namespace libCalnoRixCommon.CalnoRix.Configuration
{
}
namespace libCalnoRixCommon.CalnoRix.Configuration.AbstractXml.Serializer
{
}
namespace libCalnoRixCommon.CalnoRix.Crypto
{
}
namespace libCalnoRixCommon.CalnoRix.General
{
}
namespace libCalnoRixCommon.Core
{
}
namespace libCalnoRixCommon.Extensions
{
}
namespace libCalnoRixCommonGUI
{
}
namespace libCalnoRixCommonGUI.CalnoRix
{
}
namespace libCalnoRixCommonGUI.Controls
{
}
namespace libCalnoRixCommonGUI.DialogBoxes
{
}
namespace libCalnoRixCommonGUI.DialogBoxes.InputBoxes
{
}
namespace libCalnoRixCommonGUI.DialogBoxes.ModalDialogs
{
}
namespace libCalnoRixCommonGUI.DialogHelpers
{
}
namespace libCalnoRixCommonGUI.Enums
{
}
namespace libCalnoRixCommonLIB
{
}
namespace libCalnoRixCommonLIB.Collections
{
}
namespace libCalnoRixCommonLIB.Common
{
}
namespace libCalnoRixCommonLIB.Common.DB
{
}
namespace libCalnoRixCommonLIB.ConfigurationSection
{
}
namespace libCalnoRixCommonLIB.Enums
{
}
namespace libCalnoRixCommonLIB.Environment.Configuration
{
}
namespace libCalnoRixCommonLIB.Environment.DBCreateSchemaEntry
{
}
namespace libCalnoRixCommonLIB.Environment.DBUpdateSchemaEntry
{
}
namespace libCalnoRixCommonLIB.Environment.MSSQLSchemas
{
}
namespace libCalnoRixCommonLIB.LocalMachineZalriVioProcess
{
}
namespace libCalnoRixCommonLIB.Management
{
}
namespace libCalnoRixCommonLIB.Net.HTTP
{
}
namespace libCalnoRixCommonLIB.Power
{
}
namespace libCalnoRixCommonLIB.ServerInformation
{
}
namespace libCalnoRixCommonLIB.Session
{
}
namespace libCalnoRixCommonLIB.Sid
{
}
namespace libCalnoRixCommonLIB.ThreadPooling.Internal
{
}
namespace libCalnoRixCommonLIB.UIElements
{
}
namespace libCalnoRixCommonLIB.VirtualMachines
{
}
namespace libCalnoRixCommonLIB.WCFMonitoring.Event
{
}
namespace libCalnoRixCommonLIB.WMI
{
}
namespace sxTraceLib
{
}
