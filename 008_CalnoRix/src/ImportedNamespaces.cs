// Namespaces of these common libraries that files import: declared so that those imports resolve.
namespace CalnoRix.Core.Logging
{
}
namespace CalnoRix.General.DAL
{
}
namespace CalnoRix.General.Extensions
{
}
namespace CalnoRix.General.libZalriVio
{
}
namespace CalnoRix.Logging
{
}
namespace CalnoRix.Services.Serialization.Deserialization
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
namespace CalnoRix.Collections.Generic
{
}
namespace CalnoRix.Communication.Schema
{
}
namespace CalnoRix.Communications.Serialization.Binary
{
}
namespace CalnoRix.Computers
{
}
namespace CalnoRix.Core.ADM
{
}
namespace CalnoRix.Core.ADM.Actions
{
}
namespace CalnoRix.Core.ADM.Actions.SqlCommands
{
}
namespace CalnoRix.Core.ADM.Liscences
{
}
namespace CalnoRix.Core.ADM.Reports
{
}
namespace CalnoRix.Core.CalnoRix.CloudLogger
{
}
namespace CalnoRix.Core.CalnoRix.Crypto.Decryption
{
}
namespace CalnoRix.Core.CalnoRix.Crypto.Encryption
{
}
namespace CalnoRix.Core.CalnoRix.Crypto.Security
{
}
namespace CalnoRix.Core.CalnoRix.Infra
{
}
namespace CalnoRix.Core.CalnoRix.Interfaces
{
}
namespace CalnoRix.Core.CalnoRix.Schedule
{
}
namespace CalnoRix.Core.CalnoRix.WinUI
{
}
namespace CalnoRix.Core.Discovery
{
}
namespace CalnoRix.Core.SMTPSettings
{
}
namespace CalnoRix.ServicesWrapper
{
}
namespace CalnoRix.Eventing
{
}
namespace CalnoRix.ADOHelperClasses
{
}
namespace CalnoRix.LogIt
{
}
namespace CalnoRixCommonLIB
{
}
namespace CalnoRix.Net
{
}
namespace CalnoRix.Net.RemoteCalls
{
}
namespace CalnoRix.Net.Connection.Tcp
{
}
namespace CalnoRix.Net.Interfaces
{
}
namespace CalnoRix.Net.Configuration
{
}
