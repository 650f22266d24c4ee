/*
 * Builds a DataSet whose tables and columns come from ZalriVioSchemaFactory.Schema. It holds one
 * table per schema table that is not an auxiliary class, and one nullable column per field not
 * marked DBIgnore. The build runs between BeginInit and EndInit and ends with AcceptChanges, so
 * the empty tables start with no pending changes. Named properties give shortcuts to a few of
 * these tables.
 */
using System;
using System.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Logging;

namespace CalnoRix.ZalriVio.Client
{
    public class paDataSet : DataSet
    {
        public paDataSet()
        {
            BeginInit();
            InitClass();
            EndInit();
        }

        /// <summary>
        /// The framework calls this override to initialize a derived data set, so it repeats the
        /// constructor's build.
        /// </summary>
        protected override void InitializeDerivedDataSet()
        {
            BeginInit();
            InitClass();
            EndInit();
        }

        private void InitClass()
        {
            var schema = ZalriVioSchemaFactory.Schema;
            foreach (string tableName in schema.TableNames)
            {
                ZalriVioTableSchema tableSchema = schema[tableName];
                // Auxiliary tables get no DataTable at all.
                if (tableSchema.IsAuxClass)
                {
                    continue;
                }

                DataTable dt = Tables.Add(tableName);
                foreach (string columnName in tableSchema.ColumnNames)
                {
                    try
                    {
                        ZalriVioFieldDescriptor fd = tableSchema[columnName];
                        if (fd.DBIgnore)
                        {
                            continue;
                        }

                        DataColumn dataColumn = new DataColumn(fd.Name, fd.ColumnType);
                        // New rows start with DBNull in every column unless a value is given.
                        dataColumn.AllowDBNull = true;
                        dataColumn.DefaultValue = DBNull.Value;
                        dt.Columns.Add(dataColumn);
                    }
                    catch (Exception ex)
                    {
                        // A column that fails is logged and skipped. The table keeps its other
                        // columns, and the loop goes on.
                        PerformanceLogs.DBAdapter.Error(string.Format(
                            "An error occurred during data set initialization. Table {0}, Column {1}", tableName,
                            columnName), ex);
                    }
                }

                dt.AcceptChanges();
            }

            AcceptChanges();
        }

        /// <summary>
        /// The DataTableCollection indexer returns null when the schema has no table of that name.
        /// Several property names differ from their table names, such as dtServers for "Computers"
        /// and dtExecutables for "ProcessGroups".
        /// </summary>
        public DataTable dtCitrixLicensing => Tables["Citrix Licenses"];

        public DataTable dtServers => Tables["Computers"];

        public DataTable dtSessions => Tables["Sessions"];

        public DataTable dtProcesses => Tables["Processes"];

        public DataTable dtExecutables => Tables["ProcessGroups"];

        public DataTable dtAccounts => Tables["Accounts"];

        public DataTable dtEvents => Tables["Events"];

        public DataTable dtFolders => Tables["Folders"];

        public DataTable dtHosts => Tables["Hosts"];
    }
}
