/*
 * Starts a shadowing session once the shadow action completes. ShadowHelper turns the action's
 * data into RDP or ICA data. RDP data is validated, written to a temporary .rdp file and passed to
 * mstsc.exe with the target's FQDN. ICA data needs a parseable OS version and a registered .ica
 * handler, may raise a policy warning, and is written to a temporary .ica file that is opened
 * through the shell. Warnings go through MessageBoxWithState under a Remote Control registry sub
 * key, and refusals or failures are thrown as exceptions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using CalnoRix.General;
using Microsoft.Win32;
using paConsole.UI.Dialogs;
using System.Windows.Forms;


namespace CalnoRix.ZalriVio.Instructions
{
    public class ShadowUIHandler : ConsoleUIHandlerBase
    {
        public ShadowUIHandler(string instructionId)
            : base(instructionId)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
            ShadowHelper helper = new ShadowHelper(oAction);
            var shadowData = helper.GetShadowData();

            RDPShadowData rdpShadowData = shadowData as RDPShadowData;
            // RDP data is tested for first, and anything else takes the ICA path.
            if (rdpShadowData != null) HandleRdpData(rdpShadowData, oAction);
            else HandleIcaData(shadowData);
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        private void HandleRdpData(RDPShadowData rdp, paAction response)
        {
            // Validation runs before any file is written, and it throws to abort when the user
            // does not answer Yes to the ICA-to-RDP prompt.
            InitialProgramValidation(rdp, response);

            // Each session gets its own GUID-named file, for example %temp%\<guid>.rdp.
            string path = Environment.ExpandEnvironmentVariables(string.Format(@"%temp%\{0}.rdp", Guid.NewGuid().ToString()));
            try
            {
                // With ASCII encoding, any non-ASCII character in the file content is written as
                // '?'.
                using (StreamWriter streamWriter = libSecureStream.SecureStream.GetStreamWriter(path, false, Encoding.ASCII))
                {
                    streamWriter.WriteLine(rdp.fileContent);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to write rdp file to disk. File path: '{0}'", path), ex);
            }

            // The .rdp path is quoted so spaces in the temp path survive, and -v: supplies the
            // target machine's FQDN.
            libSecureProcessRunner.SecureProcessRunner.InvokeStartProcess(new ProcessStartInfo()
                                   {
                                       FileName = "mstsc.exe",
                                       Arguments = string.Format("\"{0}\" -v:{1}", path, rdp.machineFQDN),
                                       UseShellExecute = true, //False: less secure, but do not show UAC 
                                   });
        }

        /// <summary>
        /// The registry sub key and value identify the warning to MessageBoxWithState. The value
        /// differs per warning, for example "singleAppModeError" or "icaShadowWarning". The result
        /// is ignored by every caller of this overload.
        /// </summary>
        private DialogResult ShowPrevariantMessageBox(string message, string registryValue)
        {
            return MessageBoxWithState.Show(new MessageBoxProperties()
            {
                Caption = "Remote Control",
                Message = message,
                MessageBoxButtons = MessageBoxButtons.OK,
                MessageBoxDefaultButton = MessageBoxDefaultButton.Button1,
                MessageBoxIcons = MessageBoxIcon.Warning,
                RegistrySubKey = @"Software\CalnoRix\ZalriVio\" +
                                 @"Instructions\RemoteControl",
                RegistryValue = registryValue
            });
        }

        /// <summary>
        /// Same box as the two-argument overload, but with buttons chosen by the caller, so a
        /// Yes/No/Cancel answer can be read.
        /// </summary>
        private DialogResult ShowPrevariantMessageBox(string message, string registryValue, MessageBoxButtons buttons)
        {
            return MessageBoxWithState.Show(new MessageBoxProperties()
            {
                Caption = "Remote Control",
                Message = message,
                MessageBoxButtons = buttons,
                MessageBoxDefaultButton = MessageBoxDefaultButton.Button1,
                MessageBoxIcons = MessageBoxIcon.Warning,
                RegistrySubKey = @"Software\CalnoRix\ZalriVio\" +
                                 @"Instructions\RemoteControl",
                RegistryValue = registryValue
            });
        }

        private void HandleIcaData(ICAShadowData ica)
        {
            // The version is parsed and the .ica association is checked first, so either failure
            // throws before any warning is shown or any file is written.
            Version osVersion = TryParseWindowsVersion(ica.osVersion, ica.machineFQDN);
            TryVerifyCitrixClientAvailability();

            // Whether the policy warning appears depends on how the target's OS version compares
            // with OSVersionInfo.Win2008. The box's result is ignored, so the launch goes ahead
            // either way.
            if (OSVersionInfo.Win2008.CompareToVersion(osVersion) < 0)
            {
                string message = "In order for ZalriVio ICA session shadowing to work correctly, please enable the \"Launching of non-published programs during client connection\" in XenApp user policies and try again.";
                ShowPrevariantMessageBox(message, "icaShadowWarning");
            }

            string path = Environment.ExpandEnvironmentVariables(string.Format(@"%temp%\{0}.ica", Guid.NewGuid().ToString()));
            try
            {
                using (StreamWriter streamWriter = libSecureStream.SecureStream.GetStreamWriter(path, false, Encoding.ASCII))
                {
                    streamWriter.WriteLine(ica.fileContent);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to write ica file to disk. File path: '{0}'", path), ex);
            }

            // The .ica file is opened through the file association that
            // TryVerifyCitrixClientAvailability checked.
            libSecureProcessRunner.SecureProcessRunner.InvokeStartProcess(new ProcessStartInfo()
                                   {
                                       FileName = path,
                                       UseShellExecute = true, //False: less secure, but do not show UAC 
                                   });
        }

        private void TryVerifyCitrixClientAvailability()
        {
            // Verify client file association
            using (RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(".ica"))
            {
                // Only the presence of the .ica key under HKEY_CLASSES_ROOT is checked, not the
                // program it points to.
                if (regKey == null)
                {
                    throw new Exception("No file association was found for ICA file, please make sure a Citrix client is installed on the machine running the ZalriVio console");
                }
            }
        }

        private Version TryParseWindowsVersion(string osVersion, string machineFQDN)
        {
            try
            {
                // Version needs a dotted numeric form such as "6.1". Any parse failure, including
                // null or empty input, is replaced by a message naming the machine, with no inner
                // exception.
                return new Version(osVersion);
            }
            catch (Exception)
            {
                throw new Exception(string.Format("Could not determine operation system version on target machine {0}", machineFQDN));
            }
        }

        private void InitialProgramValidation(RDPShadowData rdp, paAction response)
        {
            // The two specific checks run only when shadowError is non-empty. Each one sets the
            // action's sMessage and shows a warning without aborting, and if both flags are set,
            // the second message replaces the first in sMessage.
            if (!string.IsNullOrEmpty(rdp.shadowError))
            {
                if (rdp.singleAppModeError)
                {
                    response.sMessage = "ZalriVio may not be able to perform session shadowing because your Terminal Server settings are preventing the launch of user-defined initial programs. Please ensure that the “Run initial program specified by user” setting on the Environment tab of RDP properties in Terminal Services Configuration is selected and the “Always Show Desktop on Connection” setting in Group Policy is disabled or not configured.";
                    this.ShowPrevariantMessageBox(response.sMessage, "singleAppModeError");
                }
                if (rdp.allowListError)
                {
                    response.sMessage = "ZalriVio may not be able to perform session shadowing because your Remote Desktop Services target server settings are preventing the launch of unlisted initial programs. Please ensure that the “Allow users to start both listed and unlisted programs on initial connection” setting in RemoteApp configuration is selected.";
                    this.ShowPrevariantMessageBox(response.sMessage, "allowListError");
                }
            }

            // Only an explicit Yes continues. No or Cancel aborts with an exception before the
            // .rdp file is written.
            if (rdp.isFromICA)
            {
                DialogResult dr = ShowPrevariantMessageBox("You are about to start another session on the target machine, that will shadow the target session.\r\nBecause you are operating within a Citrix session, if you continue your action, you may disconnect the remote session.\r\nWould you like to continue anyway? ",
                    "shadowICA2RDP", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                if (dr != DialogResult.Yes)
                {
                    throw new Exception("Operation aborted by user due to ICA to RDP remote control.");
                }
            }
        }
    }
}
