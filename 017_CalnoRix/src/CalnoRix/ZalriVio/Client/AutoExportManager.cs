using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using log4net;
using CalnoRix.Services;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Writes the records tables to CSV files: the tables of the scheduled exports of the private
    /// configuration, each when its schedule says so, and the tables that an incident's
    /// dump-to-disk action selects. One file per table, named after the table and the time.
    /// </summary>
    public class AutoExportManager : ITableExportProvider
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AutoExportManager));

        private static readonly Dictionary<ExportEntityType, string> s_TableNames = new Dictionary<ExportEntityType, string>
        {
            { ExportEntityType.Folders, "Folders" },
            { ExportEntityType.Computers, "Computers" },
            { ExportEntityType.Sessions, "Sessions" },
            { ExportEntityType.Processes, "Processes" },
            { ExportEntityType.Users, "Accounts" },
            { ExportEntityType.Executables, "ProcessGroups" },
            { ExportEntityType.Hosts, "Hosts" },
            { ExportEntityType.Datastores, "Datastores" },
            { ExportEntityType.DSHAs, "Datastores on Hosts" },
            { ExportEntityType.vDisks, "vDisks" },
            { ExportEntityType.LogicalDisks, "LogicalDisks" },
            { ExportEntityType.NetScalers, "NetScalers" },
            { ExportEntityType.LoadBalancers, "LoadBalancers" },
            { ExportEntityType.LBServiceGroups, "LBServiceGroups" },
            { ExportEntityType.LBServices, "LBServices" },
            { ExportEntityType.HDXSessions, "HDXSessions" },
            { ExportEntityType.Gateways, "Gateways" },
            { ExportEntityType.STAs, "STAs" },
            { ExportEntityType.NICs, "NICs" },
            { ExportEntityType.FsLogixDisks, "FsLogixDisks" },
        };

        private readonly paConsoleEngine engine;
        private IRecordCsvProvider recordCsvProvider;

        /// <summary>
        /// Finds the engine's records DB, CSV provider and private configuration when it exports.
        /// </summary>
        public AutoExportManager()
        {
        }

        public AutoExportManager(paConsoleEngine engine, IRecordCsvProvider recordCsvProvider)
        {
            this.engine = engine;
            this.recordCsvProvider = recordCsvProvider;
        }

        /// <summary>
        /// The export type of an entity type; None for a type that is not exported.
        /// </summary>
        public static ExportEntityType EntityTypeToExportType(eEntityType type)
        {
            switch (type)
            {
                case eEntityType.Hosts: return ExportEntityType.Hosts;
                case eEntityType.Folder: return ExportEntityType.Folders;
                case eEntityType.Machine: return ExportEntityType.Computers;
                case eEntityType.Session: return ExportEntityType.Sessions;
                case eEntityType.Process: return ExportEntityType.Processes;
                case eEntityType.Account: return ExportEntityType.Users;
                case eEntityType.ProcessGroup: return ExportEntityType.Executables;
                case eEntityType.Datastore: return ExportEntityType.Datastores;
                case eEntityType.DSHA: return ExportEntityType.DSHAs;
                case eEntityType.VDisk: return ExportEntityType.vDisks;
                case eEntityType.LogicalDisk: return ExportEntityType.LogicalDisks;
                case eEntityType.NetScaler: return ExportEntityType.NetScalers;
                case eEntityType.LoadBalancer: return ExportEntityType.LoadBalancers;
                case eEntityType.LBServiceGroup: return ExportEntityType.LBServiceGroups;
                case eEntityType.LBService: return ExportEntityType.LBServices;
                case eEntityType.HDXSession: return ExportEntityType.HDXSessions;
                case eEntityType.Gateway: return ExportEntityType.Gateways;
                case eEntityType.STA: return ExportEntityType.STAs;
                case eEntityType.NIC: return ExportEntityType.NICs;
                case eEntityType.FsLogixDisk: return ExportEntityType.FsLogixDisks;
                default: return ExportEntityType.None;
            }
        }

        private IRecordsDB RecordsDb => engine != null ? engine.GetProvider<IRecordsDB>() : ServiceDirector.GetService<IRecordsDB>("engine");

        private IRecordCsvProvider CsvProvider => recordCsvProvider ?? (recordCsvProvider = ServiceDirector.GetService<IRecordCsvProvider>("engine"));

        private ExportAutomaticConfigList Schedules
            => ((IPrivateConfiguration)engine?.ConfigurationManager ?? ServiceDirector.GetService<IPrivateConfiguration>()).PrivateConfig.ExportAutomaticConfigList;

        /// <summary>
        /// Exports each automatic schedule whose time has come, then deletes that table's older
        /// exports when the schedule asks for it. A failing schedule does not stop the others.
        /// </summary>
        public void ExportConfiguredTables()
        {
            ExportAutomaticConfigList schedules = Schedules;
            if (schedules == null)
                return;

            foreach (ExportAutomaticConfig schedule in schedules.GetItems())
            {
                if (!schedule.IsExportAutomatic || !schedule.ShouldExportNow())
                    continue;
                try
                {
                    string tableName;
                    if (!s_TableNames.TryGetValue(EntityTypeToExportType(schedule.EntityTypeEnum), out tableName))
                        continue;
                    string folder = Environment.ExpandEnvironmentVariables(schedule.ExportPath);
                    ExportTable(tableName, folder);
                    if (schedule.IsDeleteOlderThan)
                        DeleteOldExports(tableName, folder, schedule.GetOldFilesAge());
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Scheduled export of {0} failed", schedule.EntityType), ex);
                }
            }
        }

        /// <summary>
        /// Exports every table that the action selects to the action's folder.
        /// </summary>
        public void ExecuteDumpAction(IncidentDumpToDiskAction action)
        {
            if (string.IsNullOrEmpty(action.FilePath))
                return;

            var selected = new List<ExportEntityType>();
            if (action.DumpFolders) selected.Add(ExportEntityType.Folders);
            if (action.DumpComputers) selected.Add(ExportEntityType.Computers);
            if (action.DumpSessions) selected.Add(ExportEntityType.Sessions);
            if (action.DumpProcesses) selected.Add(ExportEntityType.Processes);
            if (action.DumpAccounts) selected.Add(ExportEntityType.Users);
            if (action.DumpExecutables) selected.Add(ExportEntityType.Executables);
            if (action.DumpHosts) selected.Add(ExportEntityType.Hosts);
            if (action.DumpDataStorage) selected.Add(ExportEntityType.Datastores);
            if (action.DumpDSHA) selected.Add(ExportEntityType.DSHAs);
            if (action.DumpVDisks) selected.Add(ExportEntityType.vDisks);
            if (action.DumpLogicalDisks) selected.Add(ExportEntityType.LogicalDisks);
            if (action.DumpFsLogixDisks) selected.Add(ExportEntityType.FsLogixDisks);
            if (action.DumpNetScalers) selected.Add(ExportEntityType.NetScalers);
            if (action.DumpLoadBalancers) selected.Add(ExportEntityType.LoadBalancers);
            if (action.DumpLBServiceGroups) selected.Add(ExportEntityType.LBServiceGroups);
            if (action.DumpLBServices) selected.Add(ExportEntityType.LBServices);
            if (action.DumpHDXSessions) selected.Add(ExportEntityType.HDXSessions);
            if (action.DumpGateways) selected.Add(ExportEntityType.Gateways);
            if (action.DumpSTAs) selected.Add(ExportEntityType.STAs);
            if (action.DumpNICs) selected.Add(ExportEntityType.NICs);

            string folder = Environment.ExpandEnvironmentVariables(action.FilePath);
            foreach (ExportEntityType type in selected)
            {
                try
                {
                    ExportTable(s_TableNames[type], folder);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Dump of {0} to {1} failed", type, folder), ex);
                }
            }
        }

        /// <summary>
        /// Writes the table's records with one column per schema field that the DB keeps, headed
        /// by the field's header (its name when it has none).
        /// </summary>
        private void ExportTable(string tableName, string folder)
        {
            ZalriVioTableSchema tableSchema = ZalriVioSchemaFactory.Schema[tableName];
            List<ZalriVioFieldDescriptor> fields = tableSchema.ColumnNames
                .Select(name => tableSchema[name])
                .Where(field => !field.DBIgnore)
                .ToList();

            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, string.Format("{0}_{1:yyyyMMdd_HHmmss}.csv", tableName, DateTime.Now));
            using (var writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                writer.WriteLine(CsvProvider.GetCsvHeader(fields.Select(f => string.IsNullOrEmpty(f.Header) ? f.Name : f.Header)));
                foreach (Records.paRecord record in RecordsDb.GetTableRecords(tableName).Values)
                    writer.WriteLine(CsvProvider.GetCsvEntryForRecord(fields, record));
            }
        }

        private static void DeleteOldExports(string tableName, string folder, TimeSpan age)
        {
            if (age == TimeSpan.MaxValue)
                return;
            DateTime oldest = DateTime.Now - age;
            foreach (string file in Directory.GetFiles(folder, tableName + "_*.csv"))
            {
                if (File.GetLastWriteTime(file) < oldest)
                    File.Delete(file);
            }
        }

        public void Dispose()
        {
        }
    }
}
