/*
 * Builds a PowerShell command that turns maintenance mode on for a delivery group or a machine.
 * The base GetActionProperties supplies the broker address and subject name; when it succeeds and
 * the record is a paRecord, the cmdlet is chosen by entity type, and Command, ActionName and Flag
 * are stored before the base OnActionCreated runs.
 */
using System;
using System.Reflection;
using System.Text;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableMaintenanceModeEventHandler : XenDesktopActionEventHandler
    {
        public EnableMaintenanceModeEventHandler()
        {
        }

        static EnableMaintenanceModeEventHandler() { LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); }

        #region Overrides

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string url = null;
            string name = null;

            if (!GetActionProperties(e, out url, out name))
                return;

            paRecord record = e.Record as paRecord;

            if (record == null)
                return;

            string command;
            if (record.EntityType == 8192)
            {
                command = string.Format("Set-BrokerDesktopGroup -AdminAddress {0} –Name {1} –InMaintenanceMode $true", QuoteArgument(url), QuoteArgument(name));

                e.Action.SetProperty("ActionName", "ToggleDGMaintenace");
            }
            else
            {
                // Machines are matched in any domain: a subject of "vda01" becomes the argument
                // '*\vda01'.
                command = string.Format("Set-BrokerMachine -AdminAddress {0} –MachineName {1} –InMaintenanceMode $true", QuoteArgument(url), QuoteArgument("*\\" + name));

                e.Action.SetProperty("ActionName", "ToggleMachineMaintenace");
            }

            e.Action.SetProperty("Command", command);
            e.Action.SetProperty("Flag", "true");

            base.OnActionCreated(e);
        }
        #endregion

        /// <summary>
        /// Wraps the value in single quotes and doubles each straight or typographic single quote,
        /// so O'Neil becomes 'O''Neil'; null stays null, and string.Format writes it as empty text.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
                return null;

            StringBuilder quoted = new StringBuilder("'");
            foreach (char c in value)
            {
                if (c == '\'' || c == '\u2018' || c == '\u2019' || c == '\u201A' || c == '\u201B')
                    quoted.Append(c);
                quoted.Append(c);
            }
            quoted.Append('\'');
            return quoted.ToString();
        }
    }
}
