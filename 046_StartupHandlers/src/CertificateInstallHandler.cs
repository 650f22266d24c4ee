/*
 * Imports a certificate at startup when the installCert option is present on the command line. The
 * path, password and a delete-file flag are taken from the parsed arguments and passed to
 * AdvancedAuthenticationManager.ImportCertificate.
 */
using CalnoRix.ZalriVio.Client.CertificatesModel;
using CalnoRix.General;
using System.Windows.Forms;
using libAppExecute.Startup;
using log4net;

namespace StartupHandlers
{
    class CertificateInstallHandler : IStartupHandler
    {
        #region members
        public const string InstallCertOption = "installCert";
        public const string PathOption = "path";
        public const string PasswordOption = "password";
        public const string DeleteFileOption = "deleteFile";

        private static readonly ILog ClassLogger = LogManager.GetLogger("InstallCertificateHandler");

        /// <summary>
        /// Set by ShouldHandle and read by HandleStartup, so ShouldHandle must run first or
        /// HandleStartup indexes a null field.
        /// </summary>
        private sxCommandLineArgs m_args;
        #endregion

        #region IStartupHandler Members

        public bool IsFinishStartup { get { return true; } }

        public void HandleStartup(string[] args)
        {
            ClassLogger.Debug("Start installing certificate");

            var certificatePath = m_args[PathOption];
            var password = m_args[PasswordOption];

            // The deleteFile option needs no value: if it is present at all, the flag passed is
            // true.
            AdvancedAuthenticationManager.ImportCertificate(certificatePath, password, m_args[DeleteFileOption] != null);
        }

        public bool ShouldHandle(string[] args)
        {
            m_args = new sxCommandLineArgs(args);
            // Only the presence of installCert matters here; any value given with it is ignored.
            return m_args[InstallCertOption] != null;
        }
        #endregion
    }
}
