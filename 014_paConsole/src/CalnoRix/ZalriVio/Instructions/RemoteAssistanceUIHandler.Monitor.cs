/*
 * Runs the console side of remote assistance actions. On success, it writes the returned
 * invitation to a temporary .msrcincident file, opens that file through the shell as the desktop
 * user and waits for it to end. On error, it shows the action's message. It also answers questions
 * the action asks while it runs: an invitation password, whether to restart an existing msra
 * process, whether to install a feature and whether to remove group-policy restrictions. Declined
 * prompts mostly surface as exceptions so the caller stops. Some dialogs go through
 * RunOnMainThread, while GetPassword and PromptUserForGroupPolicyRemoval show theirs on the
 * calling thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CalnoRix.Controls.Templates;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Security;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RemoteAssistanceUIHandler : ConsoleUIHandlerBase, IRemoteAssistanceActionInteractionHandler
    {
        public RemoteAssistanceUIHandler(string instructionId)
            : base(instructionId)
        {
        }

        #region EventHandlers

        public override void OnActionDone(paAction oAction)
        {
            // Results other than Success and Error are ignored.
            if (oAction.eResult == eActionResult.Success)
            {
                // Exceptions thrown while the invitation is launched propagate out of
                // OnActionDone.
                LaunchProcess(oAction);
            }
            else if(oAction.eResult == eActionResult.Error)
            {
                MethodInvoker action = delegate()
                {
                    sxMessageBox.ShowOkMessage("Remote assistance failure.\r\n" + oAction.sMessage, "ZalriVio", eDefaultButton.OK, eMessageIcon.Error);
                };
                RunOnMainThread(action);
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }
        
        #endregion

        #region IRemoteAssistanceActionInteractionHandler Members

        /// <summary>
        /// Returns a password only when the user answers Yes and then closes the password dialog
        /// with OK. Every other path, including cancelling the password dialog, throws
        /// ActionAbortedException.
        /// </summary>
        public PasswordString GetPassword()
        {
            if (sxMessageBox.ShowYesNoMessage("Remote assistance password was not set. Before using remote assistance you must define a password for the invitation.\r\n" +
                "Would you like to set the password now?",
                "Remote Assistance", eDefaultButton.Yes, eMessageIcon.Question) == DialogResult.Yes)
            {
                using (paConsole.UI.Settings.frmRAPassword frm = new paConsole.UI.Settings.frmRAPassword())
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        return(frm.oPassword);
                    }
                }
            }

            throw new ActionAbortedException();
        }

        public bool KillMsraExe(paAction oMessage)
        {
            try
            {
                DialogResult res = DialogResult.No;
                // The answer is not returned directly. It is handed back to the action as the
                // boolean "closemsraresponse" property.
                MethodInvoker action = delegate()
                {
                    string message = String.Format("It seems that there is an existing Remote Assistance session on the selected session (session id {0} on machine {1}).\r\n" +
                        "In order to create a new Remote Assistance invitation, you must first terminate the existing one (restart 'msra' process).\r\n" +
                        "For terminating the 'msra' process and continue with remote assistance click Yes.\r\n" +
                        "Click No to abort operation.", System.Convert.ToInt32(oMessage.GetProperty("sessionId")), 
                        (oMessage.GetProperty("machineName") as string));

                    res = sxMessageBox.ShowYesNoMessage(message, "ZalriVio",
                        eDefaultButton.Yes, eMessageIcon.Warning);

                };
                RunOnMainThread(action);

                // "closemsraresponse" is true only for Yes. No, or a closed box, stores false.
                if(res == DialogResult.Yes)
                    oMessage.SetProperty("closemsraresponse", true);
                else
                    oMessage.SetProperty("closemsraresponse", false);

                // true means the question was asked and the answer stored, not that the user
                // agreed. false is returned only after an exception has been traced as an error.
                return(true);
            }
            catch(Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during kill exa on remote assistance.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                return (false);
            }
        }

        public void PromptUserForFeatureInstall(string msg)
        {
            DialogResult res = DialogResult.No;
            MethodInvoker action = delegate()
            {
                res = sxMessageBox.ShowYesNoMessage(msg, "ZalriVio",
                    eDefaultButton.Yes, eMessageIcon.Question, true);
            };
            RunOnMainThread(action);

            // Anything other than Yes aborts with a plain Exception.
            if(res != DialogResult.Yes)
                throw new Exception("Operation aborted by the user.");
        }

        public void PromptUserForGroupPolicyRemoval(paMachineRecord oMachine)
        {
            // Shown directly, without RunOnMainThread. Any answer other than Yes throws a plain
            // Exception.
            if (sxMessageBox.ShowYesNoMessage(
                String.Format("Windows Remote Assitance could not be activated on {0} due to group policy restrictions.\r\n" +
                    "Would you like to remove these restrictions and try again?",
                    oMachine.sName),
                "ZalriVio",
                eDefaultButton.Yes, eMessageIcon.Question) != DialogResult.Yes)
                throw new Exception("Operation aborted by the user.");
        }

        #endregion

        #region Helper Methods

        private void LaunchProcess(paAction oAction)
        {
            // The RDP warning comes before the invitation file is written, and it does not stop
            // the launch.
            CheckForRdpConfigIssue(oAction);

            string raExt = ".msrcincident";
            string invitation = oAction.GetProperty("invitation") as string;
            string protocolType = oAction.GetProperty("protocolType") as string;
            // A fresh GUID name gives each invitation its own file, for example
            // %TEMP%\<guid>.msrcincident.
            string filepath = Guid.NewGuid().ToString();

            filepath = Environment.GetEnvironmentVariable("TEMP") + "\\" + filepath + raExt;

            StreamWriter streamWriter = null;
            try
            {
                // The invitation is written as UTF-16 (Encoding.Unicode).
                Encoding customEnc = Encoding.Unicode;
                streamWriter = libSecureStream.SecureStream.GetStreamWriter(filepath, false, customEnc);
                streamWriter.WriteLine(invitation);
                streamWriter.Flush();
            }
            catch (Exception ex)
            {
                // Any failure to open or write is wrapped with the target path. The finally block
                // still closes the writer if one was created.
                throw new Exception("Failed tp write invitation to " + raExt + " file.\r\nDesired location: " + filepath, ex);
            }
            finally
            {
                if (streamWriter != null)
                    streamWriter.Close();
            }

            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = filepath;            
            // With shell execute, the file is opened by the handler registered for its extension
            // rather than run as a program.
            info.UseShellExecute = true;            // False: less secure, but do not show UAC 
            
            try
            {
                var exec = libSecureProcessRunner.SecureProcessRunner.CreateAndStartProcess(info, runAsDesktopUser: true);
                // Blocks the calling thread until the launched program exits.
                exec.WaitForExit();
                
                if (exec.HasExited == true)
                {
                    // Exit code 0 is success. Any other code throws: a
                    // PCHServiceInvitationException when protocolType equals "PCHService" exactly
                    // (case-sensitive), otherwise a generic exception naming the code.
                    if (exec.ExitCode == 0)
                        return;
                    else
                    {
                        if(String.Compare(protocolType, "PCHService", false) == 0)
                            throw new PCHServiceInvitationException("The Remote Assistance connection failed. If the machine you are trying to connect to was cloned without using the Sysprep tool, please see Microsoft KB555385 and run Sysprep on that machine to resolve the issue.");
                        
                        throw new Exception(String.Format("Process has exited with error code {0}.", exec.ExitCode));
                    }
                }
            }
            catch (PCHServiceInvitationException)
            {
                // Rethrown unchanged so its user-facing text is kept. Every other failure,
                // including the non-zero exit code exception, is wrapped as "Remote assistance
                // connection failed."
                throw;
            }
            catch (Exception ex)
            {
                throw new Exception("Remote assistance connection failed.", ex);
            }
        }

        private void CheckForRdpConfigIssue(paAction oAction)
        {
            // Only the exact string "1" triggers the warning. A missing property gives null and
            // skips it.
            if ((oAction.GetProperty("RDPInitialProgramRestrictions") as string) == "1")
            {
                MethodInvoker action = delegate()
                {
                    string message = "Your RDP-Tcp Initial Program settings might prevent the Remote Assistance session to launch properly, In order to allow Remote Assistance sessions on this host, Please uncheck the \"Non-administrators only launch published applications\" checkbox in the RDP-Tcp Properties Citrix Settings tab";
                    // The registry sub key and value identify this warning to MessageBoxWithState.
                    // ShadowUIHandler passes a different sub key for its own warnings.
                    paConsole.UI.Dialogs.MessageBoxWithState.Show(new paConsole.UI.Dialogs.MessageBoxProperties()
                    {
                        Caption = "Remote Assistance",
                        Message = message,
                        MessageBoxButtons = MessageBoxButtons.OK,
                        MessageBoxDefaultButton = MessageBoxDefaultButton.Button1,
                        MessageBoxIcons = MessageBoxIcon.Warning,
                        RegistrySubKey = @"Software\CalnoRix\ZalriVio\" +
                                         @"Instructions\RemoteAssistance",
                        RegistryValue = "raInitialProgram"
                    });
                };
                RunOnMainThread(action);
            }
        }
        #endregion
    }


    /// <summary>
    /// Kept as a separate type so LaunchProcess can rethrow it unwrapped while other failures are
    /// wrapped. It has the usual constructors, including the serialization one.
    /// </summary>
    [Serializable]
    public class PCHServiceInvitationException : Exception
    {
        public PCHServiceInvitationException()
        {
        }

        public PCHServiceInvitationException(string message) : base(message)
        {
        }

        public PCHServiceInvitationException(string message, Exception inner) : base(message, inner)
        {
        }

        protected PCHServiceInvitationException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
