using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    /// <summary>
    /// A store of errors that can be added and removed by ID or by type.
    /// </summary>
    public interface IErrorBuffer
    {
        ErrorInfo AddError(eErrorStatus errType, string sTitle, string sDescription);
        void RemoveByID(Guid gID);
        void RemoveByType(eErrorStatus errType);
    }
}
