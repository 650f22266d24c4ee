/*
 * Prepares and launches the upgrade switcher. ExtractSwitcher writes the switcher executable,
 * embedded as a resource, into the user's temp folder and returns that path. CallSwitcher then
 * starts that file with the upgrade switch, the current process ID and the path of the running
 * executable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using libSecureStream;
using libSecureProcessRunner;
using CalnoRix.General;

namespace ZalriVio.WCFConnector.Engines
{

    /// <summary>
    /// switcher caller
    /// </summary>
    public class SwitcherCaller
    {
        public SwitcherCaller()
        {
        }
        /// <summary>
        /// call switcher to start upgrade
        /// </summary>
        /// <param name="sPath">path to temp copied switcher</param>
        public void CallSwitcher(string sPath)
        {
            try
            {
                int nPid = Process.GetCurrentProcess().Id;

                string sOldPath = Application.ExecutablePath;

                // Paths are quoted so spaces survive, as in
                // /TempPath:"C:\Temp\ZalriVioSwitcher.exe".
                string arguments = string.Format("/upgrade /Pid:{0} /TempPath:\"{1}\" /OldPath:\"{2}\"", nPid, sPath, sOldPath);

                ProcessStartInfo psi = new ProcessStartInfo()
                {
                    FileName = sPath,
                    Arguments = arguments,
                };

                // The process is started through SecureProcessRunner with the start info built
                // above.
                bool bStarted = SecureProcessRunner.InvokeStartProcess(psi);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// extract switcher to %temp% and return file path
        /// </summary>
        /// <returns>extracted file path</returns>
        public string ExtractSwitcher()
        {
            try
            {
                string sPath = Environment.ExpandEnvironmentVariables("%temp%\\ZalriVioSwitcher.exe");

                // The old copy is deleted first because OpenOrCreate below does not truncate; if
                // an older, longer file stayed in place, its trailing bytes would remain after the
                // new content.
                if (new FileInfo(sPath).Exists)
                {
                    SecureStream.DeleteFile(sPath);
                }

                byte[] SwitcherContent = global::FolderTreeSync.ClientResources.Switcher;
                using (FileStream sw = SecureStream.GetFileStream(sPath, FileMode.OpenOrCreate))
                {
                    sw.Write(SwitcherContent, 0, SwitcherContent.Length);
                }

                return sPath;
            }
            catch (Exception exp)
            {
                // Any failure in deleting or writing is rewrapped as a plain Exception with the
                // recursive message, so callers cannot catch it by its original type.
                throw new Exception("An unexpected error was occurred during ExtractSwitcher: " + sxDebug.GetRecursiveException(exp));
            }
        }
    }
}
