/*
 * Provides help-menu actions for private-cloud mode: composing invitation and error-report emails
 * and showing the support-ticket dialog. For email, the registry's mailto handler is checked. If
 * its command contains "OUTLOOK", Outlook is launched with the mail on its command line;
 * otherwise, or if that launch throws, a mailto: URI is started. Spaces and line breaks are
 * escaped only on the Outlook path. The engine supplies the sender name and the user and
 * organization shown in error reports. Unsupported features either throw NotImplementedException
 * or show a message box.
 */
using System;
using CalnoRix.ZalriVio.Client;
using System.Windows.Forms;
using Microsoft.Win32;
using libSecureProcessRunner;
using System.Diagnostics;
using CalnoRix.General;
using paConsole.UI;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.Common;
using System.Reflection;
using log4net;
using paConsole.UI.Appliances;
using System.Threading;
using DevComponents.DotNetBar;

namespace paConsole.UI.PrivateCloud
{
    public class PrivateZalriVioHelpService : IZalriVioHelpService
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Source of the current account and session used for names and error context.
        /// </summary>
        private paConsoleEngine engine;
        public PrivateZalriVioHelpService(paConsoleEngine engine)
        {
            this.engine = engine;
        }

        /// <summary>
        /// The match is case-sensitive: a command containing OUTLOOK.EXE selects Outlook, while one
        /// with only lowercase outlook falls to the generic mailto path.
        /// </summary>
        private bool IsOutlookClient()
        {
            bool result = false;
            string currentDefaultMail = GetOutlookClient();
            if (!string.IsNullOrEmpty(currentDefaultMail) && currentDefaultMail.Contains("OUTLOOK"))
                result = true;
            return result;
        }

        /// <summary>
        /// Returns the default value of the mailto open command. If reading the registry throws,
        /// the result is empty. If the key is missing, or the value is not a string, the result is
        /// null. Callers test with IsNullOrEmpty, so all three cases lead to the generic path.
        /// </summary>
        private string GetOutlookClient()
        {
            string result = string.Empty;
            object temp = null;
            try
            {
                temp = Registry.GetValue(@"HKEY_CLASSES_ROOT\mailto\shell\open\command", "", string.Empty);
            }
            catch
            {
                return result;
            }

            if (temp != null)
                result = temp as string;
            return result;
        }

        /// <summary>
        /// Builds the Outlook command line "/c ipm.note /m
        /// &lt;receiver&gt;&amp;Subject=...&amp;Body=...". Spaces become %20; CRLF becomes %0A in
        /// the body and %20 in the subject. For example, "Hi there!\r\nI" becomes
        /// "Hi%20there!%0AI".
        /// </summary>
        private static void ComposeOutlookNewMail(string subject, string body, string reciver)
        {
            try
            {
                //replace some phases to make it more readable in url format
                body = body.Replace(" ", "%20").Replace("\r\n", "%0A");
                subject = subject.Replace(" ", "%20").Replace("\r\n", "%20");
                SecureProcessRunner.InvokeStartProcess(new ProcessStartInfo("outlook", "/c ipm.note /m " + reciver + "&Subject=" + subject + "&Body=" + body));
            }
            catch (Exception ex)
            {
                logger.Error("Error during invite colleagues by private help service by outlook.", ex);
                // The fallback gets the local subject and body, which are already escaped if the
                // replacements finished before the failure.
                ComposeGenericMail(subject, body, reciver);
            }
        }

        /// <summary>
        /// Text goes into the mailto URI without escaping, and exceptions are not caught here; they
        /// propagate to the caller's handler.
        /// </summary>
        private static void ComposeGenericMail(string subject, string body, string reciver)
        {
            SecureProcessRunner.InvokeStaticStartProcess(String.Format("mailTo:{0}?Subject={1}&Body={2}", reciver, subject, body));
        }

        /// <summary>
        /// Shows the dialog modally and disposes it through using. Errors are logged and shown, not
        /// rethrown.
        /// </summary>
        private void OpenSendReportDialog(e_ReportType mode)
        {
            try
            {
                using (frmSubmitSupportTicket reportDialog = new frmSubmitSupportTicket(mode))
                    reportDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                logger.Error("Error during open submit support ticket dialog.", ex);
                MessageBoxEx.Show("Error during open submit support ticket dialog.\r\n" + sxDebug.GetRecursiveException(ex), "Submit a Support Ticket Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        #region IZalriVioHelpService members

        public void InviteColleagues()
        {
            try
            {
                string subject = string.Format("{0} {1} would like to invite you to ZalriVio", engine.CurrentAccount.FirstName, engine.CurrentAccount.LastName);
                // The commas are written as %2C so they stay intact in the mailto or Outlook URL
                // text.
                string body = "Hi there!\r\nI would like to invite you to experience ZalriVio%2C an enterprise-class management and monitoring solution for Windows servers and workstations. ZalriVio is free for basic usage and takes just a few minutes to set up.\r\nTo download ZalriVio now%2C please visit http://www.vendor.example/products/console";
                // Left empty so the user enters recipients in the mail client.
                string reciver = "";
                if (IsOutlookClient())
                    ComposeOutlookNewMail(subject, body, reciver);
                else
                    ComposeGenericMail(subject, body, reciver);
            }
            catch (Exception ex)
            {
                logger.Error("Error during invite colleagues by private help service.", ex);
                MessageBoxEx.Show("Error during invite colleagues by private help service.\r\n" + sxDebug.GetRecursiveException(ex), "Invite Colleagues Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void TrialExtensionByInviteColleagues()
        {
            // Only shows a message; no request is made.
            MessageBoxEx.Show("This functionality is not supported for On-Premises, Please contact support.", "Error at extending trial", MessageBoxButtons.OK);
        }

        public void SendReport(e_ReportType reportType)
        {
            OpenSendReportDialog(reportType);
        }

        public void OnUnhandledException(ThreadExceptionEventArgs e)
        {
            // Each level of the session is null-checked, so a missing session or context leaves
            // that field blank in the report rather than throwing.
            string accountEmail = null, organizationName = null;
            if (engine.CurrentSession != null)
            {
                if (engine.CurrentSession.OrganizationContext != null && engine.CurrentSession.OrganizationContext.Organization != null)
                    organizationName = engine.CurrentSession.OrganizationContext.Organization.OrganizationName;
                if (engine.CurrentSession.AccountContext != null && engine.CurrentSession.AccountContext.Account != null)
                    accountEmail = engine.CurrentSession.AccountContext.Account.Email;
            }
            string subject = string.Format("ZalriVio Unhandled Exception");
            string body = string.Format("Error from private cloud.\r\nUser: {0}\r\nOrganization: {1}\r\nError details:\r\n{2}", accountEmail, organizationName, sxDebug.GetRecursiveException(e.Exception));
            if (IsOutlookClient())
            {
                ComposeOutlookNewMail(subject, body, "support@vendor.example");
            }
            else
            {
                ComposeGenericMail(subject, body, "support@vendor.example");
            }
        }

        public void OnUnHandleExpInThread(string errDescription)
        {
            string subject = string.Format("ZalriVio Unhandled Exception");
            // Unlike OnUnhandledException, this reads the session chain directly, so it requires a
            // current session with both account and organization contexts set.
            string body = string.Format("Error from private cloud.\r\nUser: {0}\r\nOrganization: {1}\r\nError details:\r\n{2}", engine.CurrentSession.AccountContext.Account.Email, engine.CurrentSession.OrganizationContext.Organization.OrganizationName, errDescription);
            if (IsOutlookClient())
            {
                ComposeOutlookNewMail(subject, body, "support@vendor.example");
            }
            else
            {
                ComposeGenericMail(subject, body, "support@vendor.example");
            }
        }

        public bool CheckForNewVersion()
        {
            // Calling this throws; it is not supported in private-cloud mode.
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        public bool AskTheSupportTeamWhenUpgrading(string userName)
        {
            throw new NotImplementedException("This functionality  (AskTheSupportTeamWhenUpgrading) is not supported for private cloud.");
        }
        
        #endregion

    }
}
