/*
 * Wraps the Windows Remote Desktop session APIs, one Winsta call and WMI in static helpers. These
 * open a server handle, enumerate sessions and processes, read per-session details, log off,
 * disconnect or message a session, and terminate processes. Most methods follow the same path:
 * open a handle with WTSOpenServer, call the native function, and walk the returned unmanaged
 * array one struct size at a time. Each entry is copied into a managed wtsSession or wtsProcess,
 * then the buffer is freed with WTSFreeMemory and the handle is closed in a finally block. Public
 * methods that take an IntPtr handle leave opening and closing it to the caller. EnumProcesses
 * keeps one static SxWTSEnumProcManager, shared by every caller, which can drive a background
 * thread that refreshes the process list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Management;
using System.Threading;
using CalnoRix.General;

// wtsHeperFunctions - Common wrapper for Remote desktop session API functions
namespace CalnoRix.WTS
{
    public class wtsHelperFunctions
    {
        /// <summary>
        /// Logger used by the session checks, the protocol query and the process-enumeration
        /// thread; the list and handle-closing paths write through sxDebug instead.
        /// </summary>
        static readonly log4net.ILog _log = log4net.LogManager.GetLogger("CalnoRix.API.WTS");

        /// <summary>
        /// Created by the first EnumProcesses call and reused by every later one, because it is
        /// only built while null. The machine name and sleep interval passed on that first call
        /// therefore stay in effect for all later calls.
        /// </summary>
        private static SxWTSEnumProcManager proceessListManager = null;

        /// <summary>
        /// Passed as a session id, -1 asks the API for the session the calling process runs in;
        /// IsConsoleSession relies on this.
        /// </summary>
        private const Int32 WTS_CURRENT_SESSION = -1;
        /// <summary>
        /// Tells FormatMessage to look the code up in the system message table rather than in a
        /// caller-supplied source; used by GetErrorMessage.
        /// </summary>
        private const Int32 FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

        #region wtsApi32.dll
        /// <summary>
        /// The server name is marshalled as an ANSI string. The call returns a zero handle on
        /// failure, which every caller checks, and SetLastError lets Marshal.GetLastWin32Error
        /// report why it failed.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSOpenServer", SetLastError = true)]
        private static extern IntPtr WTSOpenServer([MarshalAs(UnmanagedType.LPStr)] String pServerName);
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSCloseServer", SetLastError = true)]
        public static extern void WTSCloseServer(IntPtr hServer);
        /// <summary>
        /// The caller supplies the output buffer and its byte length. Only QueryWinStationInfo
        /// calls it, with information class 8 and a buffer sized to WINSTATION_INFO_NTLITE.
        /// </summary>
        [DllImport("Winsta.dll", EntryPoint = "WinStationQueryInformationW", SetLastError = true)]
        private static extern bool WinStationQueryInformationW(IntPtr hServer, uint SessionID, uint WinStationInformationClass, [Out()]IntPtr pWinStationInformation, uint WinStationInformationLength, ref uint pReturnLength);
        /// <summary>
        /// Returns nonzero on success and allocates the session array itself, so the array must be
        /// released with WTSFreeMemory. Callers pass 0 for Reserved and 1 for Version. With the
        /// default ANSI character set the A export is bound, which matches the LPStr fields of
        /// WTS_SESSION_INFO.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSEnumerateSessions", SetLastError = true)]
        private static extern Int32 WTSEnumerateSessions(IntPtr hServer, [MarshalAs(UnmanagedType.U4)] Int32 Reserved, [MarshalAs(UnmanagedType.U4)] Int32 Version, ref IntPtr ppSessionInfo, [MarshalAs(UnmanagedType.U4)] ref Int32 pCount);
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSEnumerateProcesses", SetLastError = true)]
        private static extern Int32 WTSEnumerateProcesses(IntPtr hServer, [MarshalAs(UnmanagedType.U4)] Int32 Reserved, [MarshalAs(UnmanagedType.U4)] Int32 Version, ref IntPtr ppProcessInfo, [MarshalAs(UnmanagedType.U4)] ref Int32 pCount);
        /// <summary>
        /// Releases buffers allocated by the WTS query and enumeration calls; it is the only
        /// correct way to free ppSessionInfo, ppProcessInfo and ppBuffer here.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSFreeMemory")]
        private static extern void WTSFreeMemory(IntPtr pMemory);
        /// <summary>
        /// Allocates ppBuffer on success and returns its size in pBytesReturned. With the default
        /// ANSI character set the A export is bound, which is why string results are read with
        /// PtrToStringAnsi.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSQuerySessionInformation", SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);
        /// <summary>
        /// Returns the id of the session attached to the physical console, or -1 when none is
        /// attached.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "WTSGetActiveConsoleSessionId", SetLastError = true)]
        private static extern int WTSGetActiveConsoleSessionId();
        /// <summary>
        /// CharSet.Auto lets the runtime choose the character width. The message text is written
        /// into the StringBuilder, up to nSize characters.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int FormatMessage(int dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, StringBuilder lpBuffer, int nSize, int Arguments);
        /// <summary>
        /// With bWait true the call returns only after the logoff has completed.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSLogoffSession", SetLastError = true)]
        private static extern bool WTSLogoffSession(IntPtr hServer, int SessionID, bool bWait);
        /// <summary>
        /// With bWait true the call returns only after the disconnect has completed.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSDisconnectSession", SetLastError = true)]
        private static extern bool WTSDisconnectSession(IntPtr hServer, int SessionID, bool bWait);
        /// <summary>
        /// The button the user pressed, or a timeout or asynchronous code, comes back through
        /// uResponse; eSendMessageResult mirrors those codes. The title and message lengths come
        /// straight from the managed strings.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSSendMessage", SetLastError = true)]
        static extern bool WTSSendMessage(IntPtr hServer, [MarshalAs(UnmanagedType.I4)] int sessionId, String smTitle, [MarshalAs(UnmanagedType.U4)] int titleLength, string smMessage, [MarshalAs(UnmanagedType.U4)] int messageLength, [MarshalAs(UnmanagedType.U4)] int wtSeStyle, [MarshalAs(UnmanagedType.U4)] int timeout, [MarshalAs(UnmanagedType.U4)] out int uResponse, bool bDoNotWait);
        [DllImport("WtsApi32.dll", EntryPoint = "WTSRegisterSessionNotification", SetLastError = true)]
        static extern bool WTSRegisterSessionNotification(IntPtr hWnd, [MarshalAs(UnmanagedType.U4)] int dwFlags);
        [DllImport("WtsApi32.dll", EntryPoint = "WTSUnRegisterSessionNotification", SetLastError = true)]
        static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);
        #endregion

        #region WIN32API structures
        /// <summary>
        /// The numeric values must match the native connect-state numbering, because
        /// WTS_SESSION_INFO is marshalled directly into this enum.
        /// </summary>
        public enum WTS_CONNECTSTATE_CLASS : int
        {
            WTSActive = 0,
            WTSConnected = 1,
            WTSConnectQuery = 2,
            WTSShadow = 3,
            WTSDisconnected = 4,
            WTSIdle = 5,
            WTSListen = 6,
            WTSReset = 7,
            WTSDown = 8,
            WTSInit = 9
        }

        /// <summary>
        /// The values are the native information-class ids and are passed unchanged to
        /// WTSQuerySessionInformation, so they must not be renumbered.
        /// </summary>
        private enum WTS_INFO_CLASS : int
        {
            WTSInitialProgram = 0,
            WTSApplicationName = 1,
            WTSWorkingDirectory = 2,
            WTSOEMId = 3,
            WTSSessionId = 4,
            WTSUserName = 5,
            WTSWinStationName = 6,
            WTSDomainName = 7,
            WTSConnectState = 8,
            WTSClientBuildNumber = 9,
            WTSClientName = 10,
            WTSClientDirectory = 11,
            WTSClientProductId = 12,
            WTSClientHardwareId = 13,
            WTSClientAddress = 14,
            WTSClientDisplay = 15,
            WTSClientProtocolType = 16
        }

        /// <summary>
        /// This layout must match the ANSI WTS_SESSION_INFO entry: id, pointer to the station name,
        /// then state. Marshal.SizeOf of this struct is the stride used to step through the
        /// enumerated array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct WTS_SESSION_INFO
        {
            public int iID;
            [MarshalAs(UnmanagedType.LPStr)]
            public string sSessionName;
            public WTS_CONNECTSTATE_CLASS eConnectState;
        }

        /// <summary>
        /// This layout must match the ANSI WTS_PROCESS_INFO entry. ProcessName is copied into a
        /// managed string when the entry is read. UserSid stays a raw pointer into the buffer that
        /// WTSEnumerateProcesses returned, and that buffer is freed after each enumeration.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct WTS_PROCESS_INFO
        {
            public int SessionID;
            public int ProcessID;
            [MarshalAs(UnmanagedType.LPStr)]
            public string ProcessName;
            public IntPtr UserSid;
        }

        /// <summary>
        /// The only information class this code requests; it selects the layout described by
        /// WINSTATION_INFO_NTLITE.
        /// </summary>
        private enum WINSTATIONINFOCLASS : uint
        {
            WinStationInformation = 8
        }

        /// <summary>
        /// Only the session id and the five FILETIME fields are read. The private byte arrays fill
        /// the spans in between so that each field read lands at its offset. Changing their sizes
        /// moves every field after them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct WINSTATION_INFO_NTLITE
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68)]
            private byte[] Reserved1;
            public uint Reserved2;
            public uint SessionID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private byte[] Reserved3;
            /// <summary>
            /// Each FILETIME arrives as two 32-bit halves, which ConvertFileTimeToDateTime joins
            /// into one 64-bit value.
            /// </summary>
            public FILETIME ConnectTime;
            public FILETIME DisconnectTime;
            public FILETIME LastInputTime;
            public FILETIME LoginTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1096)]
            private byte[] Reserved4;
            public FILETIME CurrentTime;
        }

        /// <summary>
        /// OK through No match the Win32 message-box return ids 1 to 7. Timeout (32000) and Async
        /// (32001) are the extra codes WTSSendMessage gives when the box times out or the call does
        /// not wait.
        /// </summary>
        public enum eSendMessageResult : int
        {
            Abort = 3,
            Cancle = 2,
            Ignore = 5,
            No = 7,
            OK = 1,
            Retry = 4,
            Yes = 6,
            Async = 32001,
            Timeout = 32000
        }

        /// <summary>
        /// State shared between EnumProcesses, which runs on the caller's thread, and
        /// EnumeratePrcessesThread, which may run on workThread.
        /// </summary>
        private class SxWTSEnumProcManager
        {
            public Thread workThread;
            /// <summary>
            /// Works as a 0/1 flag and is only changed through Interlocked.Exchange. EnumProcesses
            /// sets it to 1 when it requests a round. The worker sets it back to 0 after each
            /// round, in its finally block.
            /// </summary>
            public int concurrentCalls;
            public string machineName;
            /// <summary>
            /// Zero means one synchronous pass on the caller's thread with no worker. Any other
            /// value is the number of milliseconds slept after each process entry, and it also
            /// turns on the background thread.
            /// </summary>
            public int sleepInterval;
            /// <summary>
            /// Created with an initial and maximum count of 1, so the worker's first WaitOne passes
            /// at once. Later rounds need a Release from EnumProcesses.
            /// </summary>
            public Semaphore workReady;
            /// <summary>
            /// Starts empty and is replaced as a whole by a freshly built dictionary after each
            /// successful round. A reader holding an older reference keeps a complete snapshot and
            /// never sees a half-filled collection.
            /// </summary>
            public Dictionary<int, wtsProcess> processCollection = new Dictionary<int, wtsProcess>();
        }
        #endregion

        #region wtsApi32.dll interface

        /// <summary>
        /// Returns IntPtr.Zero when the server cannot be opened; callers test for that before using
        /// the handle.
        /// </summary>
        private static IntPtr GetServerPointer(String SeverName)
        {
            return WTSOpenServer(SeverName);
        }

        /// <summary>
        /// Releases a handle from GetServerPointer; the methods that open their own handle call
        /// this from finally.
        /// </summary>
        private static void CloseToServer(IntPtr ServerHandle)
        {
            WTSCloseServer(ServerHandle);
        }

        /// <summary>
        /// Returns null when the query fails. On success the native string is copied into a managed
        /// string before the buffer is freed, so the result does not depend on native memory.
        /// </summary>
        private static string QuerySessionInfo(IntPtr hServer, Int32 iSessionID, WTS_INFO_CLASS wtsInfoClass)
        {
            IntPtr ppBuffer;
            uint uRet;
            String returnValue = null;
            if (WTSQuerySessionInformation(hServer, iSessionID, wtsInfoClass, out ppBuffer, out uRet))
            {
                returnValue = Marshal.PtrToStringAnsi(ppBuffer);
                WTSFreeMemory(ppBuffer);
                ppBuffer = IntPtr.Zero;
            }
            return returnValue;
        }

        /// <summary>
        /// Checks two determine wether the session with id iSessionID exists
        /// </summary>
        /// <param name="hServer"></param>
        /// <param name="iSessionID"></param>
        /// <returns></returns>
        public static Boolean IsSessionUp(IntPtr hServer, Int32 iSessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            try
            {
                _log.VerboseFormat("Reading client protocal type for session {0}", iSessionID);
                uint uRet;
                if (WTSQuerySessionInformation(hServer, iSessionID, WTS_INFO_CLASS.WTSConnectState, out ppBuffer, out uRet))
                {
                    // The buffer is freed before returning, because only the success of the call
                    // matters here.
                    WTSFreeMemory(ppBuffer);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _log.Error(string.Format("Error determining if session is still up for session {0}", iSessionID), e);
            }
            return false;
        }

        /// <summary>
        /// Check if a session still belongs to a user that is already logged on. Returns true if it is the case
        /// </summary>
        /// <param name="hServer"></param>
        /// <param name="iSessionID"></param>
        /// <returns></returns>
        public static Boolean IsUserSessionUp(IntPtr hServer, Int32 iSessionID, string userSid)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            uint uRet;
            bool sessionHasProtocolInfo = false;
            try
            {
                _log.VerboseFormat("Reading client protocal type for session {0}", iSessionID);
                if (WTSQuerySessionInformation(hServer, iSessionID, WTS_INFO_CLASS.WTSConnectState, out ppBuffer, out uRet))
                {
                    WTSFreeMemory(ppBuffer);
                    sessionHasProtocolInfo = true;
                }
                if (!sessionHasProtocolInfo)
                    return false;

                string UserName = QuerySessionInfo(hServer, iSessionID, WTS_INFO_CLASS.WTSUserName);
                string UserDomain = QuerySessionInfo(hServer, iSessionID, WTS_INFO_CLASS.WTSDomainName);
                if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserDomain))
                    return false;

                
                System.Security.Principal.SecurityIdentifier localSid =
                    ((System.Security.Principal.SecurityIdentifier)new System.Security.Principal.NTAccount(string.Format(@"{0}\{1}", UserDomain, UserName))
                    .Translate(typeof(System.Security.Principal.SecurityIdentifier)));
                string userSidString = localSid.ToString();

                // compare this with the users Sid
                return string.Compare(userSidString, userSid, true) == 0;

            }
            catch (Exception e)
            {
                _log.Error(string.Format("Error determining if session is still up for session {0}", iSessionID), e);
            }
            return false;
        }

        /// <summary>
        /// The query returns a 16-bit value, which is read as UInt16 and cast to
        /// SessionClientProtocolType. When the query fails, or anything throws, the error is logged
        /// and Unknown is returned, so callers never see an exception from here.
        /// </summary>
        public static SessionClientProtocolType GetSessionClientProtocalType(IntPtr hServer, Int32 iSessionID)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            SessionClientProtocolType retProtocolType = SessionClientProtocolType.Unknown;

            try
            {
                _log.VerboseFormat("Reading client protocal type for session {0}", iSessionID);
                uint uRet;
                if (WTSQuerySessionInformation(hServer, iSessionID, WTS_INFO_CLASS.WTSClientProtocolType, out ppBuffer, out uRet))
                {
                    UInt16 protocalType = (UInt16)Marshal.PtrToStructure(ppBuffer, typeof(UInt16));
                    _log.VerboseFormat("Client protocal type for session {0} is {1}", iSessionID, protocalType);

                    WTSFreeMemory(ppBuffer);
                    retProtocolType = (SessionClientProtocolType)protocalType;

                }
            }
            catch (Exception e)
            {
                _log.Error(string.Format("Error reading client protocal type for session {0}", iSessionID), e);
            }
            return retProtocolType;
        }

        /// <summary>
        /// Overload for the client address. On failure it returns a default-constructed
        /// CalnoRix_WTS_INFO_CLIENTADDRESS instead of null.
        /// </summary>
        private static wtsSession.CalnoRix_WTS_INFO_CLIENTADDRESS QuerySessionInfo(IntPtr hServer, Int32 iSessionID)
        {
            IntPtr ppBuffer;
            uint uRet;
            // Starts from a default-constructed address, so a failed query still returns a value
            // instead of throwing.
            wtsSession.CalnoRix_WTS_INFO_CLIENTADDRESS iSessionInfo = new wtsSession.CalnoRix_WTS_INFO_CLIENTADDRESS();
            if (WTSQuerySessionInformation(hServer, iSessionID, WTS_INFO_CLASS.WTSClientAddress, out ppBuffer, out uRet))
            {

                // The native client-address block is copied field by field into the managed struct
                // declared in wtsSession before the buffer is freed.
                iSessionInfo = (wtsSession.CalnoRix_WTS_INFO_CLIENTADDRESS)Marshal.PtrToStructure(ppBuffer, typeof(wtsSession.CalnoRix_WTS_INFO_CLIENTADDRESS));
                WTSFreeMemory(ppBuffer);
            }
            return iSessionInfo;
        }

        /// <summary>
        /// Allocates an unmanaged buffer the size of WINSTATION_INFO_NTLITE, lets
        /// WinStationQueryInformationW fill it, and converts the raw times into DateTime values.
        /// When the call returns false, a WinstaInfo with default values comes back. The buffer is
        /// freed in finally on every path, including exceptions, which are rethrown.
        /// </summary>
        private static WinstaInfo QueryWinStationInfo(IntPtr hServer, UInt32 SessionId)
        {
            WINSTATION_INFO_NTLITE _winStation = new WINSTATION_INFO_NTLITE();
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf<WINSTATION_INFO_NTLITE>(_winStation));
            WinstaInfo _oWinStationInfo = new WinstaInfo();

            try
            {
                UInt32 BytesReturned = 0;
                // BytesReturned is filled by the call but not used; success is judged only by the
                // boolean result.
                if (WinStationQueryInformationW(hServer, SessionId, (uint)WINSTATIONINFOCLASS.WinStationInformation, buffer,
                                                (UInt32)Marshal.SizeOf(typeof(WINSTATION_INFO_NTLITE)),
                                                ref BytesReturned))
                {
                    _winStation = (WINSTATION_INFO_NTLITE)Marshal.PtrToStructure(buffer, typeof(WINSTATION_INFO_NTLITE));
                    _oWinStationInfo.ConnectTime = ConvertFileTimeToDateTime(_winStation.ConnectTime);
                    _oWinStationInfo.CurrentTime = ConvertFileTimeToDateTime(_winStation.CurrentTime);
                    _oWinStationInfo.DisconnectTime = ConvertFileTimeToDateTime(_winStation.DisconnectTime);
                    _oWinStationInfo.LastInputTime = ConvertFileTimeToDateTime(_winStation.LastInputTime);
                    _oWinStationInfo.LoginTime = ConvertFileTimeToDateTime(_winStation.LoginTime);
                    // The session id read from the block is stored as reported by Winsta,
                    // separately from the id the caller asked for.
                    _oWinStationInfo.SessionId = (int)_winStation.SessionID;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return _oWinStationInfo;
        }

        /// <summary>
        /// Joins the two halves into one 64-bit count of 100-nanosecond intervals, which
        /// DateTime.FromFileTime converts to local time. For example, high 2 and low 3 give 2 ×
        /// 4294967296 + 3 = 8589934595. FromFileTime throws on negative or too-large values, and
        /// those cases come back as DateTime.MinValue.
        /// </summary>
        private static DateTime ConvertFileTimeToDateTime(FILETIME fileTime)
        {
            try
            {
                return DateTime.FromFileTime((((long)fileTime.dwHighDateTime) << 32) + fileTime.dwLowDateTime);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// An empty name or "." keeps the local path \root\cimv2. Any other name is prefixed, so
        /// "srv1" gives \\srv1\root\cimv2. Default ConnectionOptions connect with the calling
        /// process's credentials.
        /// </summary>
        private static ManagementScope GetManagementScope(string sMachine)
        {
            ConnectionOptions options = new ConnectionOptions();
            string scopePath = "\\root\\cimv2";
            if (sMachine != "")
            {
                if (sMachine != ".")
                {
                    scopePath = "\\\\" + sMachine + scopePath;
                }
            }
            return new ManagementScope(scopePath, options);
        }
        #endregion

        #region wtsApi32.dll intrfce drop

        #region Server Handle
        /// <summary>
        /// Public form of GetServerPointer that throws instead of returning zero. The exception
        /// carries a Win32Exception built from the last error. The caller owns the returned handle
        /// and must close it with WTSCloseServer.
        /// </summary>
        public static IntPtr GetServerHandle(string sServerName)
        {
            IntPtr hServer = IntPtr.Zero;
            hServer = GetServerPointer(sServerName);
            if (0 == hServer.ToInt64())
            {
                throw new Exception("Unable to open server.", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
            }
            return hServer;
        }
        #endregion

        #region session owner
        // Returns the session owner as domain\user. Returns NULL if the information cannot be read.
        public static String GetSessionUser(Int32 iSessionID)
        {
            // Both queries pass IntPtr.Zero, the local-server handle, so this only reads sessions
            // on the local machine. Either failed query makes the method return null.
            String sUser;
            IntPtr ppBuffer = IntPtr.Zero;
            UInt32 uRet;

            if (WTSQuerySessionInformation(IntPtr.Zero, iSessionID, WTS_INFO_CLASS.WTSDomainName, out ppBuffer, out uRet))
            {
                sUser = Marshal.PtrToStringAnsi(ppBuffer);
                WTSFreeMemory(ppBuffer);
                uRet = 0;
                ppBuffer = IntPtr.Zero;
            }
            else
            {
                return null;
            }

            if (WTSQuerySessionInformation(IntPtr.Zero, iSessionID, WTS_INFO_CLASS.WTSUserName, out ppBuffer, out uRet))
            {
                sUser = sUser + "\\" + Marshal.PtrToStringAnsi(ppBuffer);
                WTSFreeMemory(ppBuffer);
                uRet = 0;
                ppBuffer = IntPtr.Zero;
            }
            else
            {
                return null;
            }

            return sUser;
        }
        #endregion

        #region session console.
        // To determine if the current session is a Console Session, the WTS session id of the current session
        // is compared with the active console session id obtained via the Kernel32 API WTSGetActiveConsoleSessionId.
        public static bool IsConsoleSession()
        {
            IntPtr ppBuffer = IntPtr.Zero;
            Int32 iSessionId;
            UInt32 uRet;

            try
            {
                // Reads the id of the session this process runs in, from the local server. The
                // boolean result is not checked; a failure is only noticed if ReadInt32 throws.
                WTSQuerySessionInformation(IntPtr.Zero,WTS_CURRENT_SESSION, 
                    WTS_INFO_CLASS.WTSSessionId, out ppBuffer, out uRet);
                iSessionId = Marshal.ReadInt32(ppBuffer);
            }
            catch
            {
                // unable to get WTS session, settting it to be the same as the console session
                // is the only way it will be regarded as a console session. 
                iSessionId = WTSGetActiveConsoleSessionId();
            }
            finally
            {
                // Frees the buffer on both the success and the fallback path; ppBuffer is zero
                // when the query did not allocate one.
                WTSFreeMemory(ppBuffer);
                ppBuffer = IntPtr.Zero;
            }
            
            // The process is in the console session when both ids match. For example, own session
            // 2 and console session 1 give false. When the catch path ran, both sides come from
            // WTSGetActiveConsoleSessionId, so the result is true.
            if (WTSGetActiveConsoleSessionId() == iSessionId)
                return true;
            else
                return false;
        }

        #endregion

        #region list sessions
        /// <summary>
        /// Returns null when the server cannot be opened, when enumeration fails, and when it
        /// returns no sessions, because retVal is only created inside the loop. Errors are written
        /// through sxDebug and rethrown, and the handle is closed in finally on every path.
        /// </summary>
        public static wtsSession[] ListSessions(String ServerName)
        {
            IntPtr hServer = IntPtr.Zero;
            wtsSession[] retVal = null;

            IntPtr ppBuffer = IntPtr.Zero;

            try
            {
                hServer = GetServerPointer(ServerName);
                if (0 == hServer.ToInt64())
                {
                    sxDebug.WriteLine("Could not retrive the handle for the server " + ServerName);
                    return null;
                }

                IntPtr ppSessionInfo = IntPtr.Zero;
                Int32 pCount = 0;
                Int32 retStruct;
                // Reserved must be 0 and Version 1. On success pCount holds the number of entries
                // in the array at ppSessionInfo.
                retStruct = WTSEnumerateSessions(hServer, 0, 1, ref ppSessionInfo, ref pCount);
                Int32 structSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));

                IntPtr currentLocation = ppSessionInfo;
                if (retStruct != 0)
                {
                    for (int i = 0; i < pCount; i++)
                    {
                        // The array grows by one slot per session, so after the loop its length
                        // equals pCount.
                        Array.Resize(ref retVal, i + 1);
                        retVal[i] = new wtsSession();

                        WTS_SESSION_INFO sessionInfo = (WTS_SESSION_INFO)Marshal.PtrToStructure((System.IntPtr)currentLocation, typeof(WTS_SESSION_INFO));
                        // Entries lie back to back, so the pointer advances by the managed struct
                        // size. On a 64-bit process that is 24 bytes (int plus padding, pointer,
                        // enum plus padding), giving offsets 0, 24 and 48 for three sessions.
                        currentLocation = (IntPtr)((Int64)currentLocation + structSize);

                        retVal[i].iID = sessionInfo.iID;
                        retVal[i].eConnectState = sessionInfo.eConnectState;
                        retVal[i].sSessionName = sessionInfo.sSessionName;
                        // Each detail is a separate native query. A failed query leaves that
                        // string null, or the address at its default, instead of aborting the
                        // listing.
                        retVal[i].sUserName = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSUserName);
                        retVal[i].sUserDomain = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSDomainName);
                        retVal[i].sApplication = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSApplicationName);
                        retVal[i].ClientIP = QuerySessionInfo(hServer, sessionInfo.iID);
                        retVal[i].sClientName = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSClientName);

                        // Convert.ToUInt32 throws for a negative session id, and that exception
                        // ends the whole listing.
                        WinstaInfo _oWinStationInfo = QueryWinStationInfo(hServer, Convert.ToUInt32(retVal[i].iID));

                        retVal[i].oWinStationInfo = _oWinStationInfo;
                        retVal[i].LastInputTime = _oWinStationInfo.LastInputTime;
                        retVal[i].LoginTime = _oWinStationInfo.LoginTime;
                        retVal[i].ConnectTime = _oWinStationInfo.ConnectTime;
                        retVal[i].DisconnectTime = _oWinStationInfo.DisconnectTime;
                        retVal[i].CurrentTime = _oWinStationInfo.CurrentTime;
                    }

                    sxDebug.WriteLine("Free memory..");
                    // Freed only when enumeration succeeded; on failure no array was handed back
                    // to free.
                    WTSFreeMemory(ppSessionInfo);
                }
            }
            catch (Exception e)
            {
                sxDebug.WriteLine("Error: " + e.Message);
                throw e;
            }
            finally
            {
                sxDebug.WriteLine("closing server handle");
                CloseToServer(hServer);
                sxDebug.WriteLine("Server handle is closed");
            }

            return retVal;
        }

        /// <summary>
        /// Uses the caller's handle and never closes it. The result is keyed by session id, so a
        /// repeated id would make Add throw. Any failure is rethrown wrapped in an Exception whose
        /// message holds the handle's numeric value, with the original error as its inner
        /// exception.
        /// </summary>
        public static Dictionary<int, wtsSession> ListSessions(IntPtr hServer)
        {
            Dictionary<int, wtsSession> retVal = new Dictionary<int, wtsSession>();

            IntPtr ppBuffer = IntPtr.Zero;

            IntPtr ppSessionInfo = IntPtr.Zero;
            try
            {
                Int32 pCount = 0;
                Int32 retStruct;
                retStruct = WTSEnumerateSessions(hServer, 0, 1, ref ppSessionInfo, ref pCount);
                Int32 structSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));

                IntPtr currentLocation = ppSessionInfo;
                if (retStruct == 0) // fail
                {
                    // The parameterless Win32Exception picks up the last Win32 error, which
                    // SetLastError on the import preserved, so the inner exception names the
                    // native reason.
                    throw new System.ComponentModel.Win32Exception();
                }

                for (int i = 0; i < pCount; i++)
                {
                    wtsSession _oWTSSesion = new wtsSession();
                    WTS_SESSION_INFO sessionInfo = (WTS_SESSION_INFO)Marshal.PtrToStructure((System.IntPtr)currentLocation, typeof(WTS_SESSION_INFO));
                    currentLocation = (IntPtr)((Int64)currentLocation + structSize);
                    _oWTSSesion.iID = sessionInfo.iID;
                    _oWTSSesion.eConnectState = sessionInfo.eConnectState;
                    _oWTSSesion.sSessionName = sessionInfo.sSessionName;
                    _oWTSSesion.sUserName = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSUserName);
                    _oWTSSesion.sUserDomain = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSDomainName);
                    _oWTSSesion.sApplication = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSApplicationName);
                    _oWTSSesion.ClientIP = QuerySessionInfo(hServer, sessionInfo.iID);
                    _oWTSSesion.sClientName = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSClientName);

                    WinstaInfo _oWinStationInfo = QueryWinStationInfo(hServer, Convert.ToUInt32(_oWTSSesion.iID));
                    _oWTSSesion.oWinStationInfo = _oWinStationInfo;
                    _oWTSSesion.LastInputTime = _oWinStationInfo.LastInputTime;
                    _oWTSSesion.LoginTime = _oWinStationInfo.LoginTime;
                    _oWTSSesion.ConnectTime = _oWinStationInfo.ConnectTime;
                    _oWTSSesion.DisconnectTime = _oWinStationInfo.DisconnectTime;
                    _oWTSSesion.CurrentTime = _oWinStationInfo.CurrentTime;
                    retVal.Add(_oWTSSesion.iID, _oWTSSesion);
                }

                return retVal;
            }
            catch (Exception e)
            {
                string msg = "An error occurred while trying to list sessions with server handle '" + hServer.ToInt64().ToString() + "'.";
                throw new Exception(msg, e);
            }
            finally
            {
                try
                {
                    // Runs on every path, so the enumerated array is released even when reading an
                    // entry throws. An error while freeing is reported through OutputDebugString
                    // instead of hiding the main result.
                    WTSFreeMemory(ppSessionInfo);
                }
                catch (Exception e)
                {
                    CalnoRix.API.apiHelperFunctions.OutputDebugString("An error occurred in wtsHelperFunctions while releasing memory.\n" +
                        e.Message + "\n" +
                        new System.ComponentModel.Win32Exception().Message);
                }
            }

        }

        /// <summary>
        /// Enumerates sessions on a given machine using WTSEnumerateSessions, with the added retrieval of winsta info
        /// </summary>
        /// <param name="machineName"></param>
        /// <returns></returns>
        public static Dictionary<int, wtsSession> EnumSessions(string machineName)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            Dictionary<int, wtsSession> retVal = new Dictionary<int, wtsSession>();

            IntPtr ppSessionInfo = IntPtr.Zero;

            IntPtr hServer = IntPtr.Zero;
            try
            {
                // Opens its own handle and turns a zero handle into an exception. Every failure,
                // including that one, is wrapped in a single "list sessions" exception that keeps
                // the cause as its inner exception.
                hServer = GetServerPointer(machineName);
                if (hServer == IntPtr.Zero)
                {
                    throw new Exception("Failed to open server handle.");
                }

                Int32 pCount = 0;
                Int32 retStruct;
                retStruct = WTSEnumerateSessions(hServer, 0, 1, ref ppSessionInfo, ref pCount);
                Int32 structSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));

                IntPtr currentLocation = ppSessionInfo;
                if (retStruct == 0) // fail
                {
                    throw new System.ComponentModel.Win32Exception();
                }

                for (int i = 0; i < pCount; i++)
                {
                    wtsSession _oWTSSesion = new wtsSession();
                    WTS_SESSION_INFO sessionInfo = (WTS_SESSION_INFO)Marshal.PtrToStructure((System.IntPtr)currentLocation, typeof(WTS_SESSION_INFO));
                    currentLocation = (IntPtr)((Int64)currentLocation + structSize);
                    _oWTSSesion.iID = sessionInfo.iID;
                    _oWTSSesion.eConnectState = sessionInfo.eConnectState;
                    _oWTSSesion.sSessionName = sessionInfo.sSessionName;
                    _oWTSSesion.sUserName = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSUserName);
                    _oWTSSesion.sUserDomain = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSDomainName);
                    // Also records the client protocol type. That call swallows its own errors and
                    // yields Unknown, so it cannot stop the enumeration.
                    _oWTSSesion.SessionClientProtocolType = GetSessionClientProtocalType(hServer, sessionInfo.iID);

                    // Session zero never has an application, so it is not queried for it.
                    if (sessionInfo.iID != 0)
                    {
                        _oWTSSesion.sApplication = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSApplicationName);
                    }

                    _oWTSSesion.ClientIP = QuerySessionInfo(hServer, sessionInfo.iID);
                    _oWTSSesion.sClientName = QuerySessionInfo(hServer, sessionInfo.iID, WTS_INFO_CLASS.WTSClientName);

                    // The Winsta times are copied both as the whole WinstaInfo and as separate
                    // fields on the session object.
                    WinstaInfo _oWinStationInfo = QueryWinStationInfo(hServer, Convert.ToUInt32(_oWTSSesion.iID));
                    _oWTSSesion.oWinStationInfo = _oWinStationInfo;
                    _oWTSSesion.LastInputTime = _oWinStationInfo.LastInputTime;
                    _oWTSSesion.LoginTime = _oWinStationInfo.LoginTime;
                    _oWTSSesion.ConnectTime = _oWinStationInfo.ConnectTime;
                    _oWTSSesion.DisconnectTime = _oWinStationInfo.DisconnectTime;
                    _oWTSSesion.CurrentTime = _oWinStationInfo.CurrentTime;
                    // Keyed by session id; a repeated id would throw and fall into the catch
                    // below.
                    retVal.Add(_oWTSSesion.iID, _oWTSSesion);
                }

                return retVal;
            }
            catch (Exception e)
            {
                string msg = "An error occurred while trying to list sessions.";
                throw new Exception(msg, e);
            }
            finally
            {
                try
                {
                    // Both releases are guarded by zero checks and wrapped in their own try
                    // blocks. A failure to free the buffer therefore still lets the handle be
                    // closed, and neither hides the method's main outcome.
                    if (ppSessionInfo != IntPtr.Zero)
                    {
                        WTSFreeMemory(ppSessionInfo);
                    }
                }
                catch (Exception e)
                {
                    CalnoRix.API.apiHelperFunctions.OutputDebugString("An error occurred in wtsHelperFunctions while releasing memory.\n" +
                        e.Message + "\n" +
                        new System.ComponentModel.Win32Exception().Message);
                }
                try
                {
                    if (hServer != IntPtr.Zero)
                    {
                        WTSCloseServer(hServer);
                    }
                }
                catch
                {
                    // ignore
                }
            }
        }
        #endregion

        #region list processes
        /// <summary>
        /// Returns null when the server cannot be opened or when enumeration fails. A successful
        /// enumeration with zero processes gives an empty array, because Array.Resize on a null
        /// reference creates a new array of the requested length.
        /// </summary>
        public static wtsProcess[] ListProcesses(String ServerName)
        {
            IntPtr hServer = IntPtr.Zero;
            wtsProcess[] retVal = null;

            IntPtr ppBuffer = IntPtr.Zero;

            try
            {
                hServer = GetServerPointer(ServerName);
                if (0 == hServer.ToInt64())
                {
                    sxDebug.WriteLine("Could not retrive handle for server " + ServerName);
                    return null;
                }

                IntPtr ppProcessInfo = IntPtr.Zero;
                Int32 pCount = 0;
                Int32 retStruct;
                retStruct = WTSEnumerateProcesses(hServer, 0, 1, ref ppProcessInfo, ref pCount);
                Int32 structSize = Marshal.SizeOf(typeof(WTS_PROCESS_INFO));

                IntPtr currentLocation = ppProcessInfo;
                if (retStruct != 0)
                {
                    // Sized once to pCount, since every entry is kept, unlike the per-session
                    // overload below.
                    Array.Resize(ref retVal, pCount);
                    for (int i = 0; i < pCount; i++)
                    {
                        WTS_PROCESS_INFO procInfo = (WTS_PROCESS_INFO)Marshal.PtrToStructure((IntPtr)currentLocation, typeof(WTS_PROCESS_INFO));
                        currentLocation = (IntPtr)((Int64)currentLocation + structSize);
                        // The server name is passed on so each wtsProcess records which machine it
                        // was listed from.
                        retVal[i] = new wtsProcess(
                                                    procInfo.SessionID,
                                                    procInfo.ProcessID,
                                                    procInfo.ProcessName,
                                                    procInfo.UserSid,
                                                    ServerName);
                    }

                    sxDebug.WriteLine("Free memory...");
                    WTSFreeMemory(ppProcessInfo);
                }
            }
            catch (Exception e)
            {
                sxDebug.WriteLine("Error: " + e.Message);
                throw e;
            }
            finally
            {
                sxDebug.WriteLine("Closing server handle");
                CloseToServer(hServer);
                sxDebug.WriteLine("handle is closed");
            }

            return retVal;
        }

        /// <summary>
        /// Returns an array of processes running on a specific session
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="iSessionID"></param>
        /// <returns></returns>
        public static wtsProcess[] ListProcesses(String ServerName, int iSessionID)
        {
            IntPtr hServer = IntPtr.Zero;
            // Starts as an empty array, so a session with no matching processes returns length 0.
            // A handle that cannot be opened still returns null.
            wtsProcess[] retVal = new wtsProcess[0];

            IntPtr ppBuffer = IntPtr.Zero;

            try
            {
                hServer = GetServerPointer(ServerName);
                if (0 == hServer.ToInt64())
                {
                    sxDebug.WriteLine("Could not retrive handle for server " + ServerName);
                    return null;
                }

                IntPtr ppProcessInfo = IntPtr.Zero;
                Int32 pCount = 0;
                Int32 retStruct;
                retStruct = WTSEnumerateProcesses(hServer, 0, 1, ref ppProcessInfo, ref pCount);
                Int32 structSize = Marshal.SizeOf(typeof(WTS_PROCESS_INFO));

                IntPtr currentLocation = ppProcessInfo;
                if (retStruct != 0)
                {
                    int j = 0;
                    for (int i = 0; i < pCount; i++)
                    {
                        WTS_PROCESS_INFO procInfo = (WTS_PROCESS_INFO)Marshal.PtrToStructure((IntPtr)currentLocation, typeof(WTS_PROCESS_INFO));
                        currentLocation = (IntPtr)((Int64)currentLocation + structSize);
                        // Keeps only entries of the requested session. With session ids [0, 1, 1,
                        // 2] and iSessionID 1, j becomes 1 and then 2, and a two-element array is
                        // returned.
                        if (procInfo.SessionID == iSessionID)
                        {
                            j++;
                            Array.Resize(ref retVal, j);
                            retVal[j - 1] = new wtsProcess(
                                                            procInfo.SessionID,
                                                            procInfo.ProcessID,
                                                            procInfo.ProcessName,
                                                            procInfo.UserSid,
                                                            ServerName);
                        }


                    }
                    sxDebug.WriteLine("Free memory");
                    WTSFreeMemory(ppProcessInfo);
                }
            }
            catch (Exception e)
            {
                sxDebug.WriteLine("Error: " + e.Message);
                throw e;
            }
            finally
            {
                sxDebug.WriteLine("Closing server handle");
                CloseToServer(hServer);
                sxDebug.WriteLine("handle is closed");
            }

            return retVal;
        }

        /// <summary>
        /// Functions that encapsulates the call to WTSEnumerateProcesses using the progvided arguments
        /// </summary>
        /// <param name="param"> a ParameterizedThreadStart argument, as parameterized thread is required. Can also be used as a normal thread</param>
        static void EnumeratePrcessesThread(object param)
        {
            IntPtr ppBuffer = IntPtr.Zero;
            IntPtr ppProcessInfo = IntPtr.Zero;
            IntPtr hServer = IntPtr.Zero;
            // The parameter arrives as object because the method is the start routine of a
            // parameterized thread; EnumProcesses also calls it directly.
            SxWTSEnumProcManager procManager = param as SxWTSEnumProcManager;

            if (procManager == null)
            {
                // to decrement
                int retVal = Interlocked.Exchange(ref procManager.concurrentCalls, 0);
                throw new Exception("WTSEnumerateProcesses failed - invalid parameters.",
                    new System.ComponentModel.Win32Exception());
            }

            // With sleepInterval 0 the body runs once, and the break below ends the loop.
            // Otherwise each round blocks on workReady until EnumProcesses releases it. The
            // initial count of 1 lets the first round start without a release.
            while (procManager.sleepInterval == 0 || procManager.workReady.WaitOne())
            {
                try
                {
                    // A fresh server handle is opened for every round and closed in the finally
                    // block below.
                    hServer = GetServerPointer(procManager.machineName);
                    if (hServer == IntPtr.Zero)
                    {
                        throw new Exception("Server handle is 0");
                    }

                    Int32 pCount = 0;
                    Int32 retStruct;
                    retStruct = WTSEnumerateProcesses(hServer, 0, 1, ref ppProcessInfo, ref pCount);

                    // Results go into a new dictionary and are published only after the whole list
                    // has been read. A duplicate process id would make Add throw and abort the
                    // round.
                    Dictionary<int, wtsProcess> tmpProcessCollection = new Dictionary<int, wtsProcess>();

                    if (retStruct != 0)
                    {
                        Int32 structSizeProc = Marshal.SizeOf(typeof(WTS_PROCESS_INFO));
                        IntPtr currentLocationProc = ppProcessInfo;

                        for (int i = 0; i < pCount; i++)
                        {
                            WTS_PROCESS_INFO procInfo = (WTS_PROCESS_INFO)Marshal.PtrToStructure((System.IntPtr)currentLocationProc, typeof(WTS_PROCESS_INFO));
                            currentLocationProc = (IntPtr)((Int64)currentLocationProc + structSizeProc);
                            wtsProcess proc = new wtsProcess(
                                procInfo.SessionID,
                                procInfo.ProcessID,
                                procInfo.ProcessName,
                                procInfo.UserSid);

                            tmpProcessCollection.Add(proc.iPID, proc);

                            // Sleeping after each entry spreads the work out over time: 200
                            // processes with a 10 ms interval take at least two seconds per round.
                            if (procManager.sleepInterval != 0)
                            {
                                System.Threading.Thread.Sleep(procManager.sleepInterval);
                            }
                        }

                        // A single reference assignment publishes the new collection; readers of
                        // the old one are unaffected.
                        procManager.processCollection = tmpProcessCollection;
                    }
                    else
                    {
                        throw new Exception("WTSEnumerateProcesses failed.",
                            new System.ComponentModel.Win32Exception());
                    }
                }
                catch (Exception e)
                {
                    _log.Error("failed on WTSEnumerateProcesses for machine " + procManager.machineName, e);
                    // The error is logged with the machine name and rethrown wrapped; in
                    // synchronous mode it reaches the caller of EnumProcesses.
                    throw new Exception("An error occurred while listing processes for server handle.", e);
                }
                finally
                {
                    try
                    {
                        if (ppProcessInfo != IntPtr.Zero)
                        {
                            WTSFreeMemory(ppProcessInfo);
                        }
                    }
                    catch (Exception x)
                    {
                        _log.Error("failed to free memory for proceess", x);
                    }
                    try
                    {
                        if (hServer != IntPtr.Zero)
                        {
                            CloseToServer(hServer);
                        }
                    }
                    catch (Exception x)
                    {
                        _log.Error("failed to free memory for server", x);
                    }

                    // Clearing the flag after every round, success or failure, lets the next
                    // EnumProcesses call release the semaphore again.
                    int retVal = Interlocked.Exchange(ref procManager.concurrentCalls, 0);
                }

                if (procManager.sleepInterval == 0)
                    break;
            }
        
        }

        /// <summary>
        /// Returns a collection of processes running on a machine. With a non-zero sleepInterval the
        /// WTSEnumerateProcesses call runs on a background thread: each call triggers a new enumeration
        /// of the remote processes, while the method returns the last collection retrieved.
        /// A sleepInterval of zero enumerates the processes synchronously.
        /// </summary>
        /// <param name="machineName"></param>
        /// <param name="sleepInterval"></param>
        /// <returns></returns>
        public static Dictionary<int, wtsProcess> EnumProcesses(string machineName, int sleepInterval)
        {
            // The manager and, when needed, its worker thread are built only on the first call.
            if (proceessListManager == null)
            {

                proceessListManager = new SxWTSEnumProcManager()
                {
                    machineName = machineName,
                    sleepInterval = sleepInterval
                };

                // sleepInterval of zero indicates a snychronous call
                if (sleepInterval != 0)
                {
                    // Initial and maximum count 1, so only one pending request can be stored; the
                    // worker's first wait succeeds without a Release.
                    proceessListManager.workReady = new Semaphore(1, 1);
                    proceessListManager.workThread = new Thread(EnumeratePrcessesThread);
                    // A background thread does not keep the process alive at shutdown while it
                    // blocks on the semaphore.
                    proceessListManager.workThread.IsBackground = true;
                    proceessListManager.workThread.Start(proceessListManager);
                }
            }

            // sleepInterval of zero indicates a snychronous call
            if (sleepInterval != 0)
            {
                // we must make sure that the previous call has completed before event process thread starts new
                // operation, we use interlocked exchange operation which will be a lot faster than
                // using mutex or spin lock, only one thread at a time will incremement from zero to one
                // and be allowed to release the semaphore, thus releasing the thread that is waiting to perform
                // an update
                if (Interlocked.Exchange(ref proceessListManager.concurrentCalls, 1) == 0)
                {
                    // For example, while a round runs the first new call sees 0 from the exchange
                    // and releases; later calls in the same round see 1 and do nothing. Once the
                    // worker resets the flag, the next call can queue one more round.
                    proceessListManager.workReady.Release();
                }
            }
            else
            {
                // The synchronous path runs one full round on the caller's thread before the
                // collection below is read.
                EnumeratePrcessesThread(proceessListManager);
            }

            // In threaded mode this is the last completed round, not the one just requested. Until
            // the first round finishes it is the empty dictionary the manager was created with.
            return proceessListManager.processCollection;
        }
        #endregion

        #region Logoff Session
        /// <summary>
        /// Rejects a null or empty server name, opens its own handle and logs the session off.
        /// Every failure is wrapped in one exception that names the session id, the server and the
        /// wait flag. The handle is closed in finally only if it was opened.
        /// </summary>
        public static void LogoffSession(string sServerName, Int32 iSessionID, bool bWait)
        {
            IntPtr hServer = IntPtr.Zero;
            try
            {
                if (string.IsNullOrEmpty(sServerName))
                {
                    throw new Exception("LogoffSession was called with an empty server name.");
                }

                hServer = GetServerPointer(sServerName);
                if (0 == hServer.ToInt64())
                {
                    throw new Exception("Unable to open server.", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
                }

                if (!WTSLogoffSession(hServer, iSessionID, bWait))
                {
                    throw new Exception("An error occurred while logging off session.", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
                }
            }
            catch (Exception e)
            {
                throw new Exception("An error occurred while logging off session id " + iSessionID.ToString() + " on server " + sServerName + " (Wait=" + bWait.ToString() + ").", e);
            }
            finally
            {
                if (hServer != IntPtr.Zero)
                {
                    CloseToServer(hServer);
                }
            }
        }

        /// <summary>
        /// Uses the caller's handle, which stays open. A zero handle is rejected before the native
        /// call is made.
        /// </summary>
        public static void LogoffSession(IntPtr hServer, Int32 iSessionID, bool bWait)
        {
            if (hServer == IntPtr.Zero)
            {
                throw new Exception("Invalid server handle received.");
            }

            if (!WTSLogoffSession(hServer, iSessionID, bWait))
            {
                throw new Exception("An error occurred while logging off session " + iSessionID.ToString() + ".", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
            }
        }
        #endregion

        #region Disconnect Session
        /// <summary>
        /// Uses the caller's handle, which stays open. A zero handle is rejected first, and a false
        /// result from the API becomes an exception carrying the last Win32 error.
        /// </summary>
        public static void DisconnectSession(IntPtr hServer, Int32 iSessionID, bool bWait)
        {
            if (hServer == IntPtr.Zero)
            {
                throw new Exception("Invalid server handle received.");
            }

            if (!WTSDisconnectSession(hServer, iSessionID, bWait))
            {
                throw new Exception("An error occurred while disconnection session " + iSessionID.ToString() + ".", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
            }
        }

        /// <summary>
        /// Same shape as the name-based LogoffSession: validate the name, open a handle,
        /// disconnect, wrap every failure, and close the handle in finally.
        /// </summary>
        public static void DisconnectSession(string sServerName, Int32 iSessionID, bool bWait)
        {
            IntPtr hServer = IntPtr.Zero;
            try
            {
                if (string.IsNullOrEmpty(sServerName))
                {
                    throw new Exception("DisconnectSession was called with an empty server name.");
                }

                hServer = GetServerPointer(sServerName);
                if (0 == hServer.ToInt64())
                {
                    throw new Exception("Unable to open server.", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
                }

                if (!WTSDisconnectSession(hServer, iSessionID, bWait))
                {
                    throw new Exception("An error occurred while logging off session.", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
                }
            }
            catch (Exception e)
            {
                throw new Exception("An error occurred while logging off session id " + iSessionID.ToString() + " on server " + sServerName + " (Wait=" + bWait.ToString() + ").", e);
            }
            finally
            {
                if (hServer != IntPtr.Zero)
                {
                    CloseToServer(hServer);
                }
            }
        }
        #endregion

        #region Send WIN32 Message
        public static eSendMessageResult SendMessage(
            string sServerName,
            Int32 iSessionID,
            String sTitle,
            String sMessage,
            eMessageBoxFlags MessageBoxOptions,
            Int32 Timeout,
            bool bWait)
        {
            IntPtr hServer = IntPtr.Zero;
            // Null title or message become empty strings, so the Length arguments below can be
            // read and the native call gets valid text.
            if (sTitle == null)
            {
                sTitle = "";
            }
            if (sMessage == null)
            {
                sMessage = "";
            }

            try
            {
                if (string.IsNullOrEmpty(sServerName))
                {
                    throw new Exception("SendMessage was called with an empty server name.");
                }

                hServer = GetServerPointer(sServerName);
                if (0 == hServer.ToInt64())
                {
                    throw new Exception("Unable to open server.", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
                }

                int uResponse;
                // MessageBoxOptions is passed as the native style bits, and Timeout is handed to
                // the API unchanged.
                if (!WTSSendMessage(
                    hServer,
                    iSessionID,
                    sTitle,
                    sTitle.Length,
                    sMessage,
                    sMessage.Length,
                    (int)MessageBoxOptions,
                    Timeout,
                    out uResponse,
                    bWait))
                {
                    throw new Exception("An error occurred while sending message.", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()));
                }

                // The raw response is cast straight to the enum. A pressed Yes comes back as 6,
                // which is Yes, and an expired timeout comes back as 32000, which is Timeout.
                return (eSendMessageResult)uResponse;
            }
            catch (Exception e)
            {
                throw new Exception("An error occurred while sending message to session " + iSessionID.ToString() + " on server " + sServerName + " (Wait=" + bWait.ToString() + ").", e);
            }
            finally
            {
                if (hServer != IntPtr.Zero)
                {
                    CloseToServer(hServer);
                }
            }
        }

        public static eSendMessageResult SendMessage(
            string sServerName,
            Int32 iSessionID,
            String sTitle,
            String sMessage,
            System.Windows.Forms.MessageBoxButtons MessageBoxButtuns,
            System.Windows.Forms.MessageBoxOptions MessageBoxOptions,
            System.Windows.Forms.MessageBoxIcon MessageBoxIcons,
            System.Windows.Forms.MessageBoxDefaultButton DefaultButton,
            Int32 Timeout,
            bool bWait)
        {
            // 0x00040000 is the Win32 MB_TOPMOST style, so the box is always requested topmost.
            Int32 MSG_STYLE = 0x00040000;
            // The WinForms enum values are the same Win32 style bits, so they combine with OR.
            // YesNo (4), Question (0x20) and Button2 (0x100) with no options give 0x40124.
            MSG_STYLE = MSG_STYLE | (int)MessageBoxButtuns | (int)MessageBoxOptions | (int)MessageBoxIcons | (int)DefaultButton;
            return SendMessage(
                sServerName,
                iSessionID,
                sTitle,
                sMessage,
                (eMessageBoxFlags)MSG_STYLE,
                Timeout,
                bWait);
        }

        #endregion
        #endregion

        #region WMI
        /// <summary>
        /// Selects Win32_Process entries whose ProcessID matches and calls Terminate on each one.
        /// The scope comes from GetManagementScope, so an empty name or "." targets the local
        /// machine. The collection is disposed in finally, and errors are rethrown.
        /// </summary>
        public static void wmiKillProcess(string sMachine, int ProcessID)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_Process Where ProcessID = '" + ProcessID.ToString() + "'");
            searcher.Scope = GetManagementScope(sMachine);
            ManagementObjectCollection processes = null;
            try
            {
                processes = searcher.Get();
                foreach (ManagementObject process in processes)
                {
                    process.InvokeMethod("Terminate", null);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (processes != null)
                {
                    processes.Dispose();
                }
            }
        }

        public static void wmiKillProcess(string sMachine, string ProcessName, int SessionId)
        {
            // Backslashes are doubled first, then single quotes are escaped, so the name can sit
            // inside a quoted WQL literal: a'b.exe becomes a\'b.exe. A null name is treated as an
            // empty string.
            string escapedName = (ProcessName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
            // Only processes with that name in that one session are matched, and each match is
            // terminated.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_Process Where Name = '" + escapedName + "' and SessionId=" + SessionId.ToString());
            searcher.Scope = GetManagementScope(sMachine);
            ManagementObjectCollection processes = null;
            try
            {
                processes = searcher.Get();
                foreach (ManagementObject process in processes)
                {
                    process.InvokeMethod("Terminate", null);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (processes != null)
                {
                    processes.Dispose();
                }
            }
        }

        /// <summary>
        /// sModule is used as the WMI class name, so "Win32_Service" produces "SELECT * FROM
        /// Win32_Service". The returned collection belongs to the caller, who should dispose it.
        /// </summary>
        public static ManagementObjectCollection GetManagementObjectCollection(string sMachine, string sModule)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM " + sModule);
            searcher.Scope = GetManagementScope(sMachine);
            try
            {
                return searcher.Get();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static ManagementObjectCollection GetManagementObjectCollection(string sMachine, string sModule, string sFilter)
        {
            // sFilter is appended after WHERE unchanged. For example, module Win32_Process with
            // filter "SessionId=1" gives "SELECT * FROM Win32_Process WHERE SessionId=1".
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM " + sModule + " WHERE " + sFilter);
            searcher.Scope = GetManagementScope(sMachine);
            ManagementObjectCollection collection = searcher.Get();
            return collection;
        }

        public static DateTime ConvertWmiTime(string sTime)
        {
            // Reads the fixed positions of a WMI datetime string: characters 0-3 year, 4-5 month,
            // 6-7 day, 8-9 hour, 10-11 minute, 12-13 second. Fractional seconds and the UTC offset
            // that follow are ignored, and the result has no DateTimeKind. A string shorter than
            // 14 characters makes Substring throw.
            return new DateTime(
                Convert.ToInt16(sTime.Substring(0, 4)),
                Convert.ToInt16(sTime.Substring(4, 2)),
                Convert.ToInt16(sTime.Substring(6, 2)),
                Convert.ToInt16(sTime.Substring(8, 2)),
                Convert.ToInt16(sTime.Substring(10, 2)),
                Convert.ToInt16(sTime.Substring(12, 2)));
        }

        public static ManagementClass GetManagementClass(string sMachine, string sModule, string sNameSpace)
        {
            // A null or empty namespace falls back to cimv2.
            if (sNameSpace == "" || sNameSpace == null)
            {
                sNameSpace = "cimv2";
            }
            // Always builds the remote form \\machine\root\namespace. "srv" with no namespace
            // gives \\srv\root\cimv2. Unlike GetManagementScope, an empty name or "." gets no
            // special handling here.
            ManagementScope scope = new ManagementScope("\\\\" + sMachine + "\\root\\" + sNameSpace);
            ManagementPath path = new ManagementPath(sModule);
            ObjectGetOptions options = new ObjectGetOptions();
            return new ManagementClass(scope, path, options);
        }
        #endregion

        /// <summary>
        /// Returns the system's text for a Win32 error code. For code 5 that is "Access is denied."
        /// followed by a line break. The return value of FormatMessage is ignored, so an unknown
        /// code leaves the builder empty and yields "". Language 0 lets FormatMessage choose its
        /// default language.
        /// </summary>
        public static string GetErrorMessage(int iErrorCode)
        {
            StringBuilder message = new StringBuilder(255);
            FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM, IntPtr.Zero, iErrorCode, 0, message, message.Capacity, 0);
            return message.ToString();
        }
    }
}
