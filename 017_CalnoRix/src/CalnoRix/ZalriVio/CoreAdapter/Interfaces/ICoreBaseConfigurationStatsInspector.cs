/*
 * Statistics contract with activate and deactivate, request and error counters, and a running
 * total of updated modules.
 */
using System;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface ICoreBaseConfigurationStatsInspector
    {
        void Activate();
        void Deactivate();

        /// <summary>
        /// The null defaults apply to calls made through the interface type.
        /// </summary>
        void ReportError(string eventName, string module = null, string message = null, Exception exp = null,
            params Tuple<string, object>[] args);

        void IncrementRequestTotal();
        void IncrementErrorTotal();
        void AddUpdatedModuleTotal(int updatedMoulesCount);
    }
}
