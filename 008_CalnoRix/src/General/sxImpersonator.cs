using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using log4net;

namespace CalnoRix.General
{
    /// <summary>
    /// Runs the calling thread as another Windows account from Impersonate until
    /// UndoImpersonation. The account logs on interactively; a net-only impersonator
    /// (CreateNetOnlyImpersonator) keeps the local identity and uses the credentials only for
    /// remote access. Impersonate answers false when the logon fails.
    /// </summary>
    public class sxImpersonator
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const int LOGON32_PROVIDER_WINNT50 = 3;

        private static readonly ILog _log = LogManager.GetLogger(typeof(sxImpersonator));

        private readonly string _user;
        private readonly string _domain;
        private readonly SecureString _password;
        private readonly int _logonType;
        private readonly int _logonProvider;
        private IntPtr _token = IntPtr.Zero;
        private WindowsImpersonationContext _context;

        public sxImpersonator(string user, string domain, SecureString password)
            : this(user, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT)
        {
        }

        private sxImpersonator(string user, string domain, SecureString password, int logonType, int logonProvider)
        {
            _user = user;
            _domain = domain;
            _password = password;
            _logonType = logonType;
            _logonProvider = logonProvider;
        }

        public static sxImpersonator CreateNetOnlyImpersonator(string user, string domain, SecureString password)
        {
            return new sxImpersonator(user, domain, password, LOGON32_LOGON_NEW_CREDENTIALS, LOGON32_PROVIDER_WINNT50);
        }

        public bool Impersonate()
        {
            IntPtr password = IntPtr.Zero;
            try
            {
                password = Marshal.SecureStringToGlobalAllocUnicode(_password ?? new SecureString());
                if (!LogonUser(_user, _domain, password, _logonType, _logonProvider, out _token))
                {
                    _log.ErrorFormat("Logon of {0}\\{1} failed: {2}", _domain, _user, new Win32Exception(Marshal.GetLastWin32Error()).Message);
                    return false;
                }
                _context = WindowsIdentity.Impersonate(_token);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("Impersonation of {0}\\{1} failed.", _domain, _user), ex);
                return false;
            }
            finally
            {
                if (password != IntPtr.Zero)
                    Marshal.ZeroFreeGlobalAllocUnicode(password);
            }
        }

        public void UndoImpersonation()
        {
            if (_context != null)
            {
                _context.Undo();
                _context.Dispose();
                _context = null;
            }
            if (_token != IntPtr.Zero)
            {
                CloseHandle(_token);
                _token = IntPtr.Zero;
            }
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, IntPtr lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
