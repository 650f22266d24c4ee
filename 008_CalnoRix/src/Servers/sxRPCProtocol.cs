/*
 * Tests whether a server is reachable over RPC by checking for its admin$ share through a UNC
 * path, and reports ONLINE, OFFLINE, or UKNOWN. The constructors only pass their arguments to
 * sxProtocolBase. An exception records a message in _sLastError instead of propagating.
 */
using System;
using System.Net.NetworkInformation;

namespace CalnoRix.Servers
{
    /// <summary>
    /// The class represining RPC communication protocol
    /// </summary>
    public class sxRPCProtocol : sxProtocolBase
    {
        /// <summary>
        /// Constructor accepts the name or the IP.
        /// </summary>
        public sxRPCProtocol(string Name_or_IP, bool bAsync) : base(Name_or_IP, bAsync)
        { 
             // do nothing
        }
        public sxRPCProtocol(string Name_or_IP, int Update_Availability_Interval_In_Seconds)
            : base(Name_or_IP, Update_Availability_Interval_In_Seconds)
        { }
        public sxRPCProtocol(string Name_or_IP, int Update_Availability_Interval_In_Seconds, sxAvailabilitysIconSet Server_Status_Icons)
            : base(Name_or_IP, Update_Availability_Interval_In_Seconds, Server_Status_Icons)
        { }
        protected override e_Availability_Status GetAvailabilityStatus()
        {
            try
            {
                // Builds a path such as \\server\admin$; Directory.Exists returns false rather
                // than throwing on access errors, so a share that is present but denied reads as
                // OFFLINE.
                if (System.IO.Directory.Exists(@"\\" + _sServerName + @"\admin$")) return e_Availability_Status.ONLINE;
                else return e_Availability_Status.OFFLINE;
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so callers learn of it only through the
                // returned status and _sLastError.
                _sLastError = string.Format("Unable to determine RPC protocol availability on server {0} - {1}", _sServerName, ex.Message);
                return e_Availability_Status.UKNOWN;
            }
        }
        public override void Dispose()
        {
            base.Dispose();
        }
    }


}
