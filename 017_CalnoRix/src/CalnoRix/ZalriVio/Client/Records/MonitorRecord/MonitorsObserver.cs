/*
 * Copies monitor records from the cluster's Central Aggregation database into the main records
 * database. StartObserving subscribes to add, update and remove events on the source's
 * MonitorMetrics records. Each handler forwards to a method that applies the same change to the
 * main database. On add, the record is rebuilt as a paMonitorRecord, tied to the ZalriVio
 * Administration site connection and given a per-site Monitors folder path. All three operations
 * share one lock.
 */
using paCommon.Core;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Site;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.Linq;
using System.Reflection;
using log4net;

namespace CalnoRix.ZalriVio.Client.Records.MonitorRecord
{
    public class MonitorsObserver : DBObserver
    {
        private IRecordsDB _monitorRecordsDB;
        private IRecordsDB _mainRecordsDb;
        private object _objLock;
        private paConsoleEngine _paConsoleEngine;
        protected IStatsController _statsController;
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public MonitorsObserver(IRecordsDB mainRecordsDB)
        {
            // The source database comes from the cluster catalog; the destination is the one
            // passed to the constructor.
            _monitorRecordsDB = ServiceDirector.GetService<IClusterController>().Cluster.DBCatalog["Central Aggregation"];
            _mainRecordsDb = mainRecordsDB;
            _objLock = new object();
            // The as cast leaves this null if the registered service provider is not a
            // paConsoleEngine. The add path uses it to find the site connection.
            _paConsoleEngine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
            _statsController = StatsController.GetController();
        }

        protected override void StartObserving()
        {
            DBRecordObservable recordObservable = _monitorRecordsDB.CreateRecordObservable(new ResourceDescriptor("MonitorMetrics", RecordsDBQueryType.Records));

            recordObservable.OnAdd(HandleOnAddRecord);
            recordObservable.OnUpdate(HandleOnUpdateRecord);
            recordObservable.OnRemove(HandleOnRemoveRecord);

            recordObservable.Activate();

            // The observable is kept in the inherited components collection after its handlers are
            // attached and it is activated.
            components.Add(recordObservable);
        }

        private void AddMonitorRecordToMainSchemaDB(AddRecordEventArgs eventArgs)
        {
            // Declared outside the try so the catch can include it in the error report. It stays
            // empty if the failure happens before the name is read.
            string monitorName = string.Empty;
            // The shared lock makes adds, updates and removals from concurrent events reach the
            // main database one at a time.
            lock (_objLock)
            {
                try
                {
                    paRecord record = eventArgs.Record;
                    ZalriVioRecordData cuRecordData = record.GetRecordData();
                    // The table name is set to MonitorMetrics before the main database builds
                    // creation parameters from the data.
                    cuRecordData.TableName = "MonitorMetrics";
                    MonitorRecordCreationParams creationParams = _mainRecordsDb.CreateCreationParams(cuRecordData) as MonitorRecordCreationParams;
                    paMonitorRecord monitorRecord = _mainRecordsDb.CreateRecord(creationParams) as paMonitorRecord;

                    //Set the site-level connection object for Monitor Record
                    paSiteConnection paCenterSiteConn = _paConsoleEngine.RepositoryTree.GetRootFolder().Children.Where(node => node.Value.NameColumn.Equals("ZalriVio Administration")).FirstOrDefault().Value as paSiteConnection;
                    // The "ZalriVio Administration" site connection becomes the record's
                    // Connection, and through it the SecurableRecord used for security checks.
                    monitorRecord.Connection = paCenterSiteConn;

                    monitorName = monitorRecord.Properties["sName"].Value.ToString();
                    string monitorSiteName = monitorRecord.Properties["SiteName"].Value.ToString();
                    
                    // Example: with a connection Path of Root\Admin and a SiteName of East, the
                    // folder path becomes Root\Admin\Sites\East\Monitors. An empty site name skips
                    // the add and reports an error instead.
                    if (!string.IsNullOrEmpty(monitorSiteName))
                    {
                        string monitorParentFolderPath = paCenterSiteConn.Path + "\\Sites\\" + monitorSiteName + "\\Monitors";

                        //set the folder path property and sFolderPath for the monitor record
                        monitorRecord.Properties["MonitorParentFolderPath"].Value = monitorParentFolderPath;
                        monitorRecord.sFolderPath = monitorParentFolderPath;
                        _mainRecordsDb.AddRecord(monitorRecord);
                    }
                    else
                    {
                        _log.Error("Failed to add monitor record " + record.ID + " to monitor table in main schema model");
                        _statsController.ReportError("MonitorMetricsError", $"Failed to add monitor:{monitorName} record to the monitor table in the main schema model" );
                    }
                }
				catch (Exception ex)
                {
                    _log.Error("Failed to add monitor record to monitor table in main schema model", ex);
                    _statsController.ReportError("MonitorMetricsError", $"Failed to add monitor:{monitorName} record to the monitor table in the main schema model", exp:ex);
                }

            }
        }

        private void UpdateMonitorRecordInMainSchemaDB(UpdateRecordEventArgs eventArgs)
        {
            // Unlike the add path, the record data is passed on as received: the table name,
            // connection and folder path are not reset.
            lock (_objLock)
            {
                ZalriVioRecordData cuRecordData = eventArgs.Record.GetRecordData();
                _mainRecordsDb.UpdateRecord(cuRecordData);
            }
        }

        private void RemoveMonitorRecordInMainSchemaDB(RemoveRecordEventArgs eventArgs)
        {
            lock (_objLock)
            {
                paRecord record = eventArgs.Record;
                // Removal needs only the table name and the source record's ID.
                _mainRecordsDb.RemoveRecord("MonitorMetrics", record.ID);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Thin adapters that bind the observable's callbacks to the main-database methods above.
        /// </summary>
        private void HandleOnAddRecord(AddRecordEventArgs args)
        {
            AddMonitorRecordToMainSchemaDB(args);
        }

        private void HandleOnUpdateRecord(UpdateRecordEventArgs args)
        {
            UpdateMonitorRecordInMainSchemaDB(args);
        }

        private void HandleOnRemoveRecord(RemoveRecordEventArgs args)
        {
            RemoveMonitorRecordInMainSchemaDB(args);
        }

        #endregion

    }
}
