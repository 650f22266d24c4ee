/*
 * Turns a created action into a PowerShell command that disables a desktop group, then passes the
 * action on to the base handler. OnActionCreated reads the target address and group name, and
 * QuoteForPowerShell wraps each one as a literal. The finished command and two fixed flags are
 * stored on the action before the base call, so later stages see them.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Desktops;
using CalnoRix.ZalriVio.Configuration.Client.Common;
using CalnoRix.ZalriVio.Configuration.Client.PresentationObjects.Configurations;
using CalnoRix.General;
using CalnoRix.Windows.Credentials;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Log = log4net.ILog;
using LogManager = log4net.LogManager;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class for power management disable/enable Desktop Group from CU console.
    /// </summary>
    public class DisableDGEventHandler : XenDesktopActionEventHandler
    {
        #region arguments + ctor
        private static readonly Log log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        #region Action override member for atomic records

        public DisableDGEventHandler():base(){}
        #endregion

        #region Sending Message Event Handler Override

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string cVDA;
            string cDG;
            // When the base lookup fails, the method returns early: it sets no properties and does
            // not call base.OnActionCreated.
            if (!GetActionProperties(e, out cVDA, out cDG)) return;

            // Both values are quoted so that spaces or quotes inside them stay part of one
            // argument. For example, the group O'Brien DG becomes 'O''Brien DG'.
            var command = string.Format("Set-BrokerDesktopGroup  -AdminAddress {0} –Name {1} –Enabled $false",
                QuoteForPowerShell(cVDA), QuoteForPowerShell(cDG));
            e.Action.SetProperty("Command", command);
            e.Action.SetProperty("ActionName", "EnableDisableDB");
            e.Action.SetProperty("Flag", "false");

            // The base call comes last, after Command, ActionName and Flag are set.
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Wraps a value in a single-quoted PowerShell literal, doubling any embedded single quotes.
        /// </summary>
        private static string QuoteForPowerShell(string value)
        {
            var builder = new StringBuilder("'");
            // A null value becomes an empty literal ''.
            foreach (var ch in value ?? string.Empty)
            {
                // PowerShell also treats these typographic quote marks as single quotes. Writing
                // each one twice keeps it literal rather than ending the string.
                if (ch == '\'' || ch == '\u2018' || ch == '\u2019' || ch == '\u201A' || ch == '\u201B')
                    builder.Append(ch);
                builder.Append(ch);
            }
            return builder.Append('\'').ToString();
        }

        #endregion
    }
}
