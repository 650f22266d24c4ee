using CalnoRix.ZalriVio.BusinessLogic;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Export.Data;
using CalnoRix.ZalriVio.Interfaces;
using CalnoRix.ZalriVio.WCF.DataContracts;
using Microsoft.Win32;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Provides an interface for exporting record collections that <see cref="IRecordsProvider"/> can provide and exporting dictionaries 
    /// containing time-based statistical information about average values of performance counters.
    /// </summary>
    public interface ITableExportProvider : IDisposable
    {
        /// <summary>
        /// Exports all the configured tables
        /// </summary>
        void ExportConfiguredTables();

        /// <summary>
        /// Runs an incident dump-to-disk action, alongside the configured table exports.
        /// </summary>
        void ExecuteDumpAction(IncidentDumpToDiskAction action);
    }
}
