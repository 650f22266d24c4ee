/*
 * Keeps several grid table descriptors that share a table name in step over which columns are
 * visible, using the column settings held by the table view helper as the shared record.
 * Descriptors are first grouped by name through RegisterForColumnChanges. When one of them
 * changes, NotifyOnChanged writes its visibility into the settings and then pushes those settings
 * to the other descriptors in the same group, descending through child relations when the names
 * differ. SaveColumnsPosition records the order, width and visibility of a descriptor's columns
 * into a named settings entry. GetColumnsVisibilityForTable reads back each column's relative
 * index across a group.
 */
using Syncfusion.Windows.Forms.Grid.Grouping;
using System.Collections.Generic;

namespace paConsole.UI
{
    public class VisibleColumnsManager
    {
        private CalnoRix.ZalriVio.Client.Config.TableViewHelper _tableViewHelper;
        /// <summary>
        /// Descriptors grouped by their Name; one name can hold several descriptors, and
        /// registering the same instance twice adds it twice.
        /// </summary>
        private Dictionary<string, List<GridTableDescriptor>> _tables = new Dictionary<string, List<GridTableDescriptor>>();

        public VisibleColumnsManager(CalnoRix.ZalriVio.Client.Config.TableViewHelper tableViewHelper)
        {
            _tableViewHelper = tableViewHelper;
        }

        public void RegisterForColumnChanges(GridTableDescriptor oTableDescriptor)
        {
            List<GridTableDescriptor> tableDescriptors = null;
            if (!_tables.TryGetValue(oTableDescriptor.Name, out tableDescriptors))
            {
                tableDescriptors = new List<GridTableDescriptor>();
                _tables.Add(oTableDescriptor.Name, tableDescriptors);
            }
            tableDescriptors.Add(oTableDescriptor);
        }

        public void NotifyOnChanged(GridTableDescriptor oTableDescriptor)
        {
            List<GridTableDescriptor> tableDescriptors = null;
            // A descriptor whose name was never registered is ignored, so nothing is written to
            // the settings for it.
            if (!_tables.TryGetValue(oTableDescriptor.Name, out tableDescriptors))
            {
                return;
            }

            CalnoRix.ZalriVio.Client.TableColumnsSettings tableSettings = _tableViewHelper.TablesSettings[oTableDescriptor.Name];

            if (tableSettings == null)
            {
                return;
            }

            //we need to update the table configuration
            foreach (var column in tableSettings.VisibleColumns)
            {
               // Visibility in the settings follows the changed descriptor's current visible list,
               // so any settings column the descriptor does not show becomes hidden.
               column.GridProperties.Visible = oTableDescriptor.VisibleColumns.Contains(column.Name);
            }

            foreach (GridTableDescriptor sourceTable in tableDescriptors)
            {
                //We don't want to notyfy the table that was chanegd
                if (sourceTable == oTableDescriptor)
                {
                    continue;
                }

                // Each peer is matched by name against the settings, or searched through its
                // relations when the names differ.
                updateTableColumns(sourceTable, tableSettings);
            }
        }

        public void SaveColumnsPosition(GridTableDescriptor oTableDescriptor, string tableConfigurationName)
        {
            // Settings are looked up by the given configuration name rather than by the
            // descriptor's own name, so the two may differ.
            CalnoRix.ZalriVio.Client.TableColumnsSettings tableSettings = _tableViewHelper.TablesSettings[tableConfigurationName];

            if (tableSettings == null)
            {
                return;
            }

            Dictionary<string, CalnoRix.ZalriVio.Client.ColumnConfig> columnByName = new Dictionary<string, CalnoRix.ZalriVio.Client.ColumnConfig>();
            for (int index = 0; index < oTableDescriptor.VisibleColumns.Count; index++)
            {
                CalnoRix.ZalriVio.Client.ColumnConfig oColumn = new CalnoRix.ZalriVio.Client.ColumnConfig();
                // Index is the position among the visible columns: with visible columns A then B,
                // A gets 0 and B gets 1.
                oColumn.Index = index;
                GridColumnDescriptor oGridColumnDescriptor = oTableDescriptor.Columns[oTableDescriptor.VisibleColumns[index].Name];
                oColumn.Name = oGridColumnDescriptor.Name;
                oColumn.Width = oGridColumnDescriptor.Width;

                columnByName[oColumn.Name] = oColumn;
            }

            foreach (var column in tableSettings.VisibleColumns)
            {
                // The condition assigns Visible before testing it, so every settings column
                // missing from the map is marked hidden, and only the present ones get their index
                // and width copied.
                if (column.GridProperties.Visible = columnByName.ContainsKey(column.Name))
                {
                    CalnoRix.ZalriVio.Client.ColumnConfig oColumn = columnByName[column.Name];
                    column.GridProperties.Index = oColumn.Index;
                    column.GridProperties.Width = oColumn.Width;
                }          
            }
        }

        private void updateTableColumns(GridTableDescriptor oTableDescriptor, CalnoRix.ZalriVio.Client.TableColumnsSettings tableSettings)
        {
            if (oTableDescriptor == null || tableSettings == null)
            {
                return;
            }

            // Only a descriptor whose name matches the settings is edited; otherwise the same
            // check repeats on each child descriptor, with its settings looked up by the child
            // table name.
            if (oTableDescriptor.Name == tableSettings.Name)
            {
                foreach (var column in tableSettings.VisibleColumns)
                {
                    GridColumnDescriptor oColumnDescriptor = oTableDescriptor.Columns[column.Name];

                    if (column.GridProperties.Visible)
                    {
                        // A column is added only if the descriptor actually has it and does not
                        // already show it, which keeps the visible list free of duplicates.
                        if(!oTableDescriptor.VisibleColumns.Contains(column.Name) && oTableDescriptor.Columns.Contains(column.Name))
                        {
                            oTableDescriptor.VisibleColumns.Add(column.Name);
                        }
                    }
                    else
                    {
                        if (oTableDescriptor.VisibleColumns.Contains(column.Name))
                        {
                            oTableDescriptor.VisibleColumns.Remove(column.Name);
                        }
                    }                   
                }
            }
            else if(oTableDescriptor.Relations != null && oTableDescriptor.Relations.Count > 0)
            {
                foreach (GridRelationDescriptor table in oTableDescriptor.Relations)
                {
                    updateTableColumns(table.ChildTableDescriptor, _tableViewHelper.TablesSettings[table.ChildTableName]);
                }
            }
        }

        public Dictionary<string, int> GetColumnsVisibilityForTable(string tableName)
        {
            Dictionary<string, int> columns = new Dictionary<string, int>();

            List<GridTableDescriptor> tableDescriptors = null;

            if (_tables.TryGetValue(tableName, out tableDescriptors))
            {
                foreach (var table in tableDescriptors)
                {
                    foreach (GridColumnDescriptor column in table.Columns)
                    {
                        // Columns with a relative index of -1 are left out; when several
                        // descriptors share the name, a later one overwrites an earlier entry for
                        // the same column.
                        int relativeIndex = column.GetRelativeColumnIndex();
                        if (relativeIndex != -1)
                            columns[column.Name] = relativeIndex;
                    }
                }                
            }
            // An unregistered name yields an empty dictionary rather than null.
            return columns;
        }
    }
}
