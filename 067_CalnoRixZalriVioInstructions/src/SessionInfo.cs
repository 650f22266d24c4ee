/*
 * Reads details of one Remote Desktop (Terminal Services) session through the wtsapi32 functions.
 * Each public query opens a server handle for the local machine by its name, asks for one
 * information class for the stored session id, then closes the handle, so no handle is kept
 * between calls. String results are read as ANSI text and numeric ones as 16- or 32-bit integers,
 * with the native buffer freed once read. A failed query gives null for strings and -1 for
 * numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Get information about a remote desktop service session in 
    /// a Terminal Services environment. 
    /// See http://www.codeproject.com/Articles/18672/Get-information-about-users-in-a-Terminal-Services for reference
    /// </summary>
    public class SessionInfo
    {
        #region // Terminal Services import definitions

        [DllImport("wtsapi32.dll", SetLastError=true)]
        static extern IntPtr WTSOpenServer([MarshalAs(UnmanagedType.LPStr)] String pServerName);

        [DllImport("wtsapi32.dll")]
        public static extern void WTSCloseServer(IntPtr hServer);

        [DllImport("Wtsapi32.dll")]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer,
            int sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);
 

        
        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        #endregion

        #region // Public properties

        public int SessionId { get; set; }

        #endregion

        public SessionInfo(int iSessionId)
        {
            this.SessionId = iSessionId;
        }

        #region // Get session information as string

        private string GetSessionInfoString(IntPtr hServer, int iSessionID, WTS_INFO_CLASS eParameter)
        {
            IntPtr pBuffer = IntPtr.Zero;
            uint iData;

            string sRetVal = null;

            // The native buffer exists only when the query succeeds, so it is read and freed only
            // inside this branch; on failure null is returned.
            if (WTSQuerySessionInformation(hServer, iSessionID, eParameter, out pBuffer, out iData))
            {
                sRetVal = Marshal.PtrToStringAnsi(pBuffer);
                WTSFreeMemory(pBuffer);
            }

            return sRetVal;
        }

        #endregion

        #region // Get session information as int

        private int GetSessionInfoInt(IntPtr hServer, int iSessionId, WTS_INFO_CLASS eParameter)
        {
            IntPtr pBuffer = IntPtr.Zero;
            uint iData;

            // -1 marks failure, and it is also kept when the reported byte count is neither 2 nor
            // 4; for example, an 8-byte result still returns -1.
            int iRetVal = -1;

            if (WTSQuerySessionInformation(hServer, iSessionId, eParameter, out pBuffer, out iData))
            {
                if (iData == 2)
                {
                    // A 2-byte value is read as a short and widened to int, so its sign is kept.
                    iRetVal = Marshal.ReadInt16(pBuffer);
                }

                else if (iData == 4)
                {
                    iRetVal = Marshal.ReadInt32(pBuffer);
                }

                WTSFreeMemory(pBuffer);
            }

            return iRetVal;
        }

        #endregion

        #region // Wrapper for parameters

        public string GetParameter(WTS_INFO_CLASS param)
        {
            // A new handle is opened for each call and closed before the value is returned.
            IntPtr hServer = WTSOpenServer(Environment.MachineName);
            string val = GetSessionInfoString(hServer, SessionId, param);
            WTSCloseServer(hServer);

            return val;
        }

        public int GetNumericParameter(WTS_INFO_CLASS param)
        {
            IntPtr hServer = WTSOpenServer(Environment.MachineName);
            int val = GetSessionInfoInt(hServer, SessionId, param);
            WTSCloseServer(hServer);

            return val;
        }                

        #endregion
    }
}
