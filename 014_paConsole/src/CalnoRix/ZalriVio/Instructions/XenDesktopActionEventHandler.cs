/*
 * Builds broker PowerShell commands for XenDesktop actions: disabling or enabling a delivery
 * group, and enabling or disabling published applications. Each OnActionCreated reads the
 * controller address and the target name through GetActionProperties, and stops if that fails. It
 * then escapes both values with PowerShellText, stores the command in the Command property and
 * calls the base handler. The published-application handlers also ask the user to confirm, listing
 * the selected names, and abort with ActionAbortedException on Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Forms;
using System.Drawing.Design;
using CalnoRix.Designers;
using System.ComponentModel.Design;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.SmartConfig;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.UI.Instructions;
using CalnoRix.Services;
using CalnoRix.Controls.Templates;
using RDPConnector.XenDesktop;
using log4net;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Escapes text for PowerShell double-quoted strings using the backtick. Backticks are replaced
    /// first so the escapes added for quotes and dollars are not doubled again: a$"b becomes
    /// a`$`"b. Null passes through unchanged.
    /// </summary>
    internal static class PowerShellText
    {
        public static string EscapeDoubleQuoted(string value)
        {
            if (value == null)
                return null;

            return value.Replace("`", "``").Replace("\"", "`\"").Replace("$", "`$");
        }
    }

    public class DisableDGEventHandler : XenDesktopActionEventHandler
    {
        static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string deliveryGroupName;
            string controllerAddress;
            // On false, the handler returns before Command is set and without calling the base
            // handler.
            if (!GetActionProperties(e, out controllerAddress, out deliveryGroupName))
                return;

            // The format arguments are ordered so the controller address fills -AdminAddress and
            // the group name fills the name parameter.
            string command = string.Format("Set-BrokerDesktopGroup  -AdminAddress \"{0}\" –Name \"{1}\" –Enabled $false", PowerShellText.EscapeDoubleQuoted(controllerAddress), PowerShellText.EscapeDoubleQuoted(deliveryGroupName));
            e.Action.SetProperty("Command", command);

            // The base handler runs only after Command has been set on the action.
            base.OnActionCreated(e);
        }
    }

    public class EnableDGEventHandler : XenDesktopActionEventHandler
    {
        static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string deliveryGroupName;
            string controllerAddress;
            if (!GetActionProperties(e, out controllerAddress, out deliveryGroupName))
                return;

            string command = string.Format("Set-BrokerDesktopGroup  -AdminAddress \"{0}\" –Name \"{1}\" –Enabled $true", PowerShellText.EscapeDoubleQuoted(controllerAddress), PowerShellText.EscapeDoubleQuoted(deliveryGroupName));
            e.Action.SetProperty("Command", command);

            base.OnActionCreated(e);
        }
    }


    public class EnablePublishedApps : XenDesktopActionEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string applicationName;
            string controllerAddress;
            if (!GetActionProperties(e, out controllerAddress, out applicationName))
                return;

            // Placeholder {1} follows a literal $, and the bool formats as True, so the script
            // receives $True, which PowerShell reads as boolean true.
            string command = string.Format("Set-BrokerApplication -Name \"{0}\" -Enabled ${1} -AdminAddress \"{2}\"", PowerShellText.EscapeDoubleQuoted(applicationName), true, PowerShellText.EscapeDoubleQuoted(controllerAddress));
            e.Action.SetProperty("Command", command);

            base.OnActionCreated(e);
        }

        /// <summary>
        /// Every selected record is cast to paXDPublishedApplicationRecord, so Cast throws
        /// InvalidCastException while enumerating if another record type is selected. Names are
        /// listed one per line. The plural "s" is dropped only when exactly one record is selected.
        /// </summary>
        protected override bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            IEnumerable<paXDPublishedApplicationRecord> enabledRecords = e.SelectedRecords.Cast<paXDPublishedApplicationRecord>();
            var recordNamesBuilder = new StringBuilder();
            bool isSingular = enabledRecords.Count() == 1;
            if (enabledRecords != null)
            {
                foreach (var currentRecord in enabledRecords)
                {
                    recordNamesBuilder.Append(currentRecord.GetValue("Name").ToString());
                    recordNamesBuilder.Append("\n");
                }
            }

            var recordNames = recordNamesBuilder.ToString();

            if (sxMessageBox.ShowOKCanelMessage(string.Format("The following published application{0} will be enabled:\n\n{1}\nAre you sure?", isSingular ? "" : "s", recordNames), "Enable Published Application") == DialogResult.Cancel)
            {
                // The operation is flagged to be dismissed from the action progress bar before the
                // exception stops it; cancellation is signalled by the throw, never by returning
                // false.
                e.Operation.DismissFromActionProgressBar = true;
                throw new ActionAbortedException("Operation aborted");
            }

            return true;
        }
    }

    public class DisablePublishedApps : XenDesktopActionEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string applicationName;
            string controllerAddress;
            if (!GetActionProperties(e, out controllerAddress, out applicationName))
                return;

            // Here the bool formats as False, so the script receives $False.
            string command = string.Format("Set-BrokerApplication -Name \"{0}\" -Enabled ${1} -AdminAddress \"{2}\"", PowerShellText.EscapeDoubleQuoted(applicationName), false, PowerShellText.EscapeDoubleQuoted(controllerAddress));
            e.Action.SetProperty("Command", command);

            base.OnActionCreated(e);
        }

        /// <summary>
        /// Uses the same confirmation flow as EnablePublishedApps, with the wording and caption
        /// changed for disabling.
        /// </summary>
        protected override bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            IEnumerable<paXDPublishedApplicationRecord> enabledRecords = e.SelectedRecords.Cast<paXDPublishedApplicationRecord>();
            var recordNamesBuilder = new StringBuilder();
            bool isSingular = enabledRecords.Count() == 1;
            if (enabledRecords != null)
            {
                foreach (var currentRecord in enabledRecords)
                {
                    recordNamesBuilder.Append(currentRecord.GetValue("Name").ToString());
                    recordNamesBuilder.Append("\n");
                }
            }
            var recordNames = recordNamesBuilder.ToString();

            if (sxMessageBox.ShowOKCanelMessage(string.Format("The following published application{0} will be disabled:\n\n{1}\nAre you sure?", isSingular ? "" : "s", recordNames), "Disable Published Application") == DialogResult.Cancel)
            {
                e.Operation.DismissFromActionProgressBar = true;
                throw new ActionAbortedException("Operation aborted");
            }

            return true;
        }
    }


}
