/*
 * Registers a per-user URL scheme "ZalriVio" under HKEY_CURRENT_USER\Software\Classes, so that
 * opening such a link starts the running executable with the link as its argument. The keys are
 * created or reopened and their values rewritten each time the handler runs. A failure never stops
 * startup: it is logged and also written to the Windows event log as a warning.
 */
using System;
using Microsoft.Win32;
using CalnoRix.General;
using System.Windows.Forms;
using log4net;
using libAppExecute.Startup;
using System.Diagnostics;

namespace ZalriVio.Launcher
{
    class UrlProtocolRegistrar : StreightHandlerBase
    {
        private static readonly ILog Logger = LogManager.GetLogger("RegistryHandler");
        public override void HandleStartup(string[] args)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\ZalriVio"))
                {
                    key.SetValue("", @"URL: ZalriVio Protocol",RegistryValueKind.String);
                    // An empty "URL Protocol" value is what marks this class key as a URL scheme
                    // for the Windows shell.
                    key.SetValue(@"URL Protocol", "",RegistryValueKind.String);
                    using (RegistryKey dkey = key.CreateSubKey(@"DefaultIcon"))
                    {
                        // Points at icon index 1 inside GarmeRo.exe, given by file name only, with
                        // no path.
                        dkey.SetValue("", @"GarmeRo.exe,1");
                        using (RegistryKey subKey = key.CreateSubKey(@"Shell\open\Command"))
                        {
                            // The executable path and the "%1" placeholder are both quoted, so a
                            // path with spaces stays whole and the full link arrives as one
                            // argument. For example: "C:\Program Files\GarmeRo.exe"
                            // "ZalriVio:...".
                            subKey.SetValue("",string.Format("\"{0}\" {1}",Application.ExecutablePath,"\"%1\""));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                string errorMsg = string.Format("Failed to register ZalriVio Moniker Service.{0}", sxEventLog.GetExceptionDescription(exp, true));

                try
                {
                    Logger.Error(errorMsg);
                    // Writing to the event log can itself fail, for example if the "GarmeRo"
                    // source cannot be used; the inner catch then logs the same message again,
                    // this time together with that logging exception.
                    EventLog.WriteEntry("GarmeRo", errorMsg, EventLogEntryType.Warning, 1007);
                }
                catch (Exception logExp)
                {
                    Logger.Error(errorMsg, logExp);
                }
            }
        }
    }
}
