/*
 * Turns maintenance mode off for either a desktop group or a machine. OnActionCreated picks the
 * cmdlet from the record's entity type and stores the escaped command on the action. It also
 * stores a matching ActionName and Flag "false", then calls base.OnActionCreated.
 */
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableMaintenanceModeEventHandler : XenDesktopActionEventHandler
    {
        static DisableMaintenanceModeEventHandler()
        {
            LOG = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        #region Action Events

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paRecord record = e.Record as paRecord;
            // A record that is not a paRecord cancels the action, but a failed GetActionProperties
            // only returns and does not cancel.
            if (record == null)
            {
                e.Cancel = true;
                return;
            }

            if (!GetActionProperties(e, out string adminAddress, out string name))
            {
                return;
            }

            string command;
            // Both sides are cast to long, so the entity type and the schema constant compare as
            // numbers. Every other entity type falls to the machine branch.
            if ((long)record.EntityType == (long)Schema.Define.XenDesktop.EntityTypes.DesktopGroup)
            {
                command = string.Format("Set-BrokerDesktopGroup -AdminAddress \"{0}\" –Name \"{1}\" –InMaintenanceMode $false", PowerShellEscaping.EscapeForDoubleQuotes(adminAddress), PowerShellEscaping.EscapeForDoubleQuotes(name));
                e.Action.SetProperty("ActionName", "ToggleDGMaintenace");
            }
            else
            {
                // The escaped name follows a literal *\ prefix, so VM01 gives -MachineName
                // "*\VM01".
                command = string.Format("Set-BrokerMachine -AdminAddress \"{0}\" –MachineName \"*\\{1}\" –InMaintenanceMode $false", PowerShellEscaping.EscapeForDoubleQuotes(adminAddress), PowerShellEscaping.EscapeForDoubleQuotes(name));
                e.Action.SetProperty("ActionName", "ToggleMachineMaintenace");
            }

            e.Action.SetProperty("Command", command);
            e.Action.SetProperty("Flag", "false");
            base.OnActionCreated(e);
        }
        #endregion
    }
}
