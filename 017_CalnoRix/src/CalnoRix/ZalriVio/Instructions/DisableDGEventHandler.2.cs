/*
 * Disables a desktop group by building a Set-BrokerDesktopGroup command with -Enabled $false.
 * OnActionCreated takes the admin address and name from GetActionProperties, escapes both, and
 * stores Command, ActionName and Flag on the action before calling base.OnActionCreated.
 */
using System.Reflection;
using log4net;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableDGEventHandler : XenDesktopActionEventHandler
    {
        static DisableDGEventHandler()
        {
            Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        #region Action Events

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // When GetActionProperties fails, nothing is set on the action and the base handler is
            // not called.
            if (!GetActionProperties(e, out string adminAddress, out string name))
            {
                return;
            }

            string command = string.Format(@"Set-BrokerDesktopGroup  -AdminAddress ""{0}"" –Name ""{1}"" –Enabled $false", PowerShellEscaping.EscapeForDoubleQuotes(adminAddress), PowerShellEscaping.EscapeForDoubleQuotes(name));
            e.Action.SetProperty("Command", command);
            e.Action.SetProperty("ActionName", "EnableDisableDB");
            e.Action.SetProperty("Flag", "false");
            base.OnActionCreated(e);
        }
        #endregion
    }
}
