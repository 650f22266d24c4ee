/*
 * Numeric error codes for reply ErrorCode fields; Success is 0, and the permission provider
 * reports every failure as 413.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using static CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ErrorCodes;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public enum ErrorCodes
    {
        Success = 0,
        GeneralError = 2,
        GetTaskFetchFilterError = 413,

        UpnIsNull = 10001,
        NoAccess = 10002
    }
    
}
