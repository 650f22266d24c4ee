/*
 * Builds the client's in-memory data layout and several event payloads. A nested factory inside
 * the engine creates components by passing them the engine itself or fields it already holds, such
 * as the records database, CSV provider and license restrictions manager, so those fields must be
 * set before the factory is used. paDataSet derives its tables and columns from the global schema
 * when it is constructed, and exposes fixed-name tables through properties. The remaining classes
 * hold event data for incident action errors, machine connections and record notifications.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Client.Incidents;


namespace CalnoRix.ZalriVio.Client
{

    public partial class paConsoleEngine : IServiceProvider, ISystem, IComponentDependenciesProvider, IEventLog, ICloudServicesConsumer
    {
        private sealed partial class ComponentFactory {
            /// <summary>
            /// The factory reads dependencies from these engine fields on each call instead of
            /// caching them, so a later change to one of those fields affects every component
            /// created after it.
            /// </summary>
            private readonly paConsoleEngine Engine;

            internal ComponentFactory(paConsoleEngine engine) {
                Engine = engine;
            }

            internal AutoExportManager CreateAutoExportManager() {
                return new AutoExportManager( Engine, Engine.recordCsvProvider );
            }
            /// <summary>
            /// global:: makes FolderTreeSync resolve from the root namespace rather than relative
            /// to CalnoRix.ZalriVio.Client.
            /// </summary>
            internal global::FolderTreeSync.RecordsClientObserver CreateConnector() {
                return new global::FolderTreeSync.RecordsClientObserver( Engine.recordsDb, Engine.licenseRestrictionsManager );
            }
            internal TriggersStore CreateTriggersStore() {
                return new TriggersStore( Engine );
            }
            internal ViewManager CreateViewManager() {
                return new ViewManager( Engine.recordsDb, Engine );
            }
            /// <summary>
            /// Unlike the Create methods, this returns the engine's existing resolver, so every
            /// caller shares one instance.
            /// </summary>
            internal PresetResolver GetPresetResolver() {
                return Engine.presetResolver;
            }
        }
    }

    public class paDataSet : DataSet {
        /// <summary>
        /// BeginInit and EndInit keep the DataSet in initialization mode while the tables and
        /// columns are added.
        /// </summary>
        public paDataSet() {
            BeginInit();
            InitializeTables();
            EndInit();
        }

        /// <summary>
        /// This override of DataSet's hook for derived datasets runs the same schema-driven build
        /// as the constructor.
        /// </summary>
        protected override void InitializeDerivedDataSet() {
            BeginInit();
            InitializeTables();
            EndInit();
        }

        private void InitializeTables() {
            using( IEnumerator<string> tableNames = ZalriVioSchemaFactory.Schema.TableNames.GetEnumerator() ) {
                while( tableNames.MoveNext() ) { string tableName = tableNames.Current;
                    ZalriVioTableSchema tableSchema = ZalriVioSchemaFactory.Schema[tableName];
                    // Auxiliary schema classes get no DataTable.
                    if( !tableSchema.IsAuxClass ) {
                        System.Data.DataTable table = Tables.Add( tableName );
                        using( IEnumerator<string> columnNames = tableSchema.ColumnNames.GetEnumerator() ) {
                            while( columnNames.MoveNext() ) { string columnName = columnNames.Current;
                                // If one column fails, for example on lookup or on a duplicate
                                // name, the error is logged and only that column is skipped. The
                                // rest of the table is still built.
                                try { ZalriVioFieldDescriptor field = tableSchema[columnName];
                                    // Fields marked DBIgnore get no column.
                                    if( field.DBIgnore ) {
                                        continue;
                                    }
                                    System.Data.DataColumn column = new System.Data.DataColumn( field.Name, field.ColumnType );
                                    // Every column accepts nulls and defaults to DBNull, so a new
                                    // row needs no value in any column.
                                    column.AllowDBNull = true;
                                    column.DefaultValue = DBNull.Value;
                                    table.Columns.Add( column );
                                }
                                catch (Exception ex) {
                                    PerformanceLogs.DBAdapter.Error(string.Format("An error occurred during data set initialization."
                                                                                + " Table {0}, Column {1}", tableName, columnName), ex);
                                }
                            }
                        }
                        // AcceptChanges on each table and then on the whole set leaves the newly
                        // built structure with no pending changes.
                        table.AcceptChanges();
                    }
                }
            }
            AcceptChanges();
        }

        /// <summary>
        /// Each accessor looks up a table by its schema name, which can differ from the property
        /// name (dtServers reads "Computers"). The lookup returns null if no table of that name was
        /// created, for example when the schema marks it auxiliary.
        /// </summary>
        public DataTable dtCitrixLicensing {
            get {
                return   Tables[ "Citrix Licenses" ];
            }
        }
        public DataTable dtServers {
            get {
                return   Tables[ "Computers" ];
            }
        }
        public DataTable dtSessions {
            get {
                return   Tables[ "Sessions" ];
            }
        }
        public DataTable dtProcesses {
            get {
                return   Tables[ "Processes" ];
            }
        }
        public DataTable dtExecutables {
            get {
                return   Tables[ "ProcessGroups" ];
            }
        }
        public DataTable dtAccounts {
            get {
                return   Tables[ "Accounts" ];
            }
        }
        public DataTable dtEvents {
            get {
                return   Tables[ "Events" ];
            }
        }
        public DataTable dtFolders {
            get {
                return   Tables[ "Folders" ];
            }
        }
        public DataTable dtHosts {
            get {
                return   Tables[ "Hosts" ];
            }
        }
    }

    public class IncidentsFollowupActionErrorEventArgs : EventArgs {
        private string   m_ErrorDescription;
        /// <summary>
        /// The value goes through the public setter, so handlers can replace the description later.
        /// </summary>
        public IncidentsFollowupActionErrorEventArgs( string errorDescription ) {
            ErrorDescription = errorDescription;
        }
        public string ErrorDescription {
            get {
                return   m_ErrorDescription;
            }
            set {
                m_ErrorDescription = value;
            }
        }
    }

    public class MachineConnectedEventArgs : EventArgs {
        /// <summary>
        /// Only the constructor can set Snapshot, while TimeSkew stays publicly writable.
        /// </summary>
        private   ComputerSnapshot m_Snapshot;
        private   double           m_TimeSkew;

        public MachineConnectedEventArgs( ComputerSnapshot Info, double timeSkew ) {
            Snapshot = Info;
            TimeSkew = timeSkew;
        }

        public ComputerSnapshot Snapshot
        {
            get { return   m_Snapshot;  }
            private set
            {
                m_Snapshot = value;
            }
        }
        public double TimeSkew
        {
            get { return   m_TimeSkew;  }
            set { m_TimeSkew = value;  }
        }
    }

    /// <summary>
    /// T is limited to paRecord types, so handlers get the typed record without a cast. Record is
    /// null until a publisher assigns it.
    /// </summary>
    public class RecordEventArgs< T > : EventArgs where T : Records.paRecord {
        public RecordEventArgs() {
        }

        public T Record
        {
            get { return   m_Record;  }
            set { m_Record = value;  }
        }

        private T m_Record;
    }

    /// <summary>
    /// This is a fixed paMachineRecord version of the generic payload. Its Record is also null
    /// until it is assigned.
    /// </summary>
    public class MachineRecordEventArgs : EventArgs {
        public MachineRecordEventArgs() {
        }

        public Records.paMachineRecord Record
        {
            get { return   m_Record;  }
            set { m_Record = value;  }
        }

        private Records.paMachineRecord m_Record;
    }
}
