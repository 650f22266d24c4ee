/*
 * Opens the Solve page for an organization. The URL is either one the caller already has or one
 * the instructions service builds from the organization, environment, current user and request
 * type. In both cases the URL is started through SecureProcessRunner. A null response or an empty
 * URL from the service shows an error dialog with a fixed message, and nothing is launched.
 */
using System;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Instructions;
using libSecureProcessRunner;

namespace paConsole.UI.Common
{
    public class SolveOperations
    {
        /// <summary>
        /// The message spans two lines by joining them with Environment.NewLine.
        /// </summary>
        public static readonly string Go2SolveErrorMessage = "Looks like there was a problem connecting to the Solve servers." + Environment.NewLine + "Try again later.";

        public SolveOperations()
        {
        }

        public static void LaunchSolve(string orgName, string envId, Guid orgId, SolveRequestType requestType, IWin32Window owner, string url = null)
        {
            // A null or empty url means there is no prebuilt link, so the service is asked to
            // build one. Any other value is opened unchanged.
            if (string.IsNullOrEmpty(url))
            {
                launchSolveFromCloud(orgName, envId, orgId, requestType);
            }
            else
            {
                SecureProcessRunner.InvokeStaticStartProcess(url);
            }
        }

        private static void launchSolveFromCloud(string orgName, string envId, Guid orgId, SolveRequestType requestType)
        {
            var service = InstructionFactory.CreateFactory().InstructionsService;

            // The current user's UPN comes from Utilities.GetUpnSafe and is sent together with the
            // organization and environment identifiers.
            BuildUrlForSolveRequest request = new BuildUrlForSolveRequest
                {
                    OrgName = orgName,
                    EnvId = envId,
                    Upn = Utilities.GetUpnSafe(),
                    OrgId = orgId,
                    RequestType = requestType
                };
            BuildUrlForSolveResponse response = service.BuildUrlForSolve(request);

            // A null response and a response with an empty Url both fall through to the error
            // popup.
            if (response != null && !string.IsNullOrEmpty(response.Url))
            {
                SecureProcessRunner.InvokeStaticStartProcess(response.Url);
            }
            else
            {

                ShowSolveErrorPopUp();

            }
        }

        public static void ShowSolveErrorPopUp()
        {
            // Shows no checkbox or link label, and passes 160 as the preferred height and 440 as
            // the preferred width.
            showMessageBox(Go2SolveErrorMessage, "Launch Solve", MessageBoxButtons.OK, MessageBoxIcon.Error, false, false, 160, 440);
        }

        /// <summary>
        /// Callers that omit the preferred sizes pass zero for both.
        /// </summary>
        private static void showMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool showCheckBox, bool showLinkLabel, int preferredHeight = 0, int preferredWidth = 0)
        {
            UI.Dialogs.MessageBoxWithState.Show(new UI.Dialogs.MessageBoxProperties
                {
                    Caption = caption,
                    Message = message,
                    MessageBoxButtons = buttons,
                    MessageBoxIcons = icon,
                    ShowCheckBox = showCheckBox,
                    ShowLinkLabel = showLinkLabel,
                    PrefferedDialogHeight = preferredHeight,
                    PrefferedDialogWidth = preferredWidth
                });
        }
    }
}
