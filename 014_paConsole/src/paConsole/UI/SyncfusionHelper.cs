using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI
{
    /// <summary>
    /// All members are static; the grid's descriptors are changed in place and nothing is kept
    /// between calls.
    /// </summary>
    public class SyncfusionHelper
    {
        /// <summary>
        /// This function changes Syncfusion Table Descriptors so that each table, including all child
        /// relations, gets a group drop area and the data can be grouped in various ways.
        /// In addition this function disables adding or editing data in each table.
        /// </summary>
        /// <param name="oGrid"></param>
        public static void AllowGroupToAllRelations(GridGroupingControl oGrid)
        {
            AllowGroupToAllRelations(oGrid, oGrid.TableDescriptor);
        }

        /// <summary>
        /// recursive function that goes over the tables until theer are no more child relations
        /// </summary>
        /// <param name="gridGroupingControl1"></param>
        /// <param name="oTableDescribtor"></param>
        private static void AllowGroupToAllRelations(GridGroupingControl gridGroupingControl1, GridTableDescriptor oTableDescribtor)
        {
            oTableDescribtor.AllowEdit = false;
            oTableDescribtor.AllowNew = false;
            // Each table, including every child table, gets its own group drop area, keyed by the
            // table descriptor's name.
            gridGroupingControl1.AddGroupDropArea(oTableDescribtor.Name);
            if (oTableDescribtor.Relations != null)
            {
                foreach (GridRelationDescriptor oRelation in oTableDescribtor.Relations)
                {
                    AllowGroupToAllRelations(gridGroupingControl1, oRelation.ChildTableDescriptor);
                }
            }
        }


        /// <summary>
        /// this function hides columns that are marked as such in the table views config
        /// </summary>
        /// <param name="oGrid"></param>
        /// <param name="oConfig"></param>
        public static void SetVisibleColumns(GridGroupingControl oGrid, TablesViewConfig oConfig)
        {
            SetVisibleColumns(oGrid.TableDescriptor, oConfig);
        }

        /// <summary>
        /// recursive function that goes over the tables until theer are no more child relations
        /// </summary>
        /// <param name="oTableDescriptor"></param>
        /// <param name="oConfig"></param>
        private static void SetVisibleColumns(GridTableDescriptor oTableDescriptor, TablesViewConfig oConfig)
        {
            TableConfig oTableConfig = oConfig[oTableDescriptor.Name];
            // A table with no saved settings keeps its current columns, and its child tables are
            // not visited either, so their saved settings are not applied.
            if (oTableConfig == null) return;
            foreach (ColumnConfig oColumnConfig in oTableConfig.VisibleColumns)
            {
                if (oColumnConfig.Visible)
                {
                    // A column is only added when it exists in the table's column set and is not
                    // already visible, so stale names in the settings are ignored and no
                    // duplicates appear.
                    if (!oTableDescriptor.VisibleColumns.Contains(oColumnConfig.Name) && (oTableDescriptor.Columns.Contains(oColumnConfig.Name)))
                    {
                        oTableDescriptor.VisibleColumns.Add(oColumnConfig.Name);
                    }
                }
                else
                {
                    if (oTableDescriptor.VisibleColumns.Contains(oColumnConfig.Name))
                    {
                        oTableDescriptor.VisibleColumns.Remove(oColumnConfig.Name);
                    }
                }
            }
            if (oTableDescriptor.Relations != null)
            {
                foreach (GridRelationDescriptor oRelation in oTableDescriptor.Relations)
                {
                    SetVisibleColumns(oRelation.ChildTableDescriptor, oConfig);
                }
            }
        }

        /// <summary>
        /// read the current configuration of the table views and save them to a data object.
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="oTableDescribtor"></param>
        private static void GetCuurentVisibleColumns(TablesViewConfig ret, GridTableDescriptor oTableDescribtor)
        {
            // A table already present in the settings is skipped, so a descriptor reached through
            // more than one relation is recorded once and its first capture is kept.
            if (ret[oTableDescribtor.Name] != null) return;
            TableConfig oConfig = new TableConfig();
            oConfig.Name = oTableDescribtor.Name;
            ColumnConfig oColConfig;
            foreach (GridColumnDescriptor oColumn in oTableDescribtor.Columns)
            {
                oColConfig = new ColumnConfig();
                oColConfig.Name = oColumn.Name;
                // Every column is recorded, with Visible false for hidden ones, so applying these
                // settings later can remove columns as well as add them.
                oColConfig.Visible = oTableDescribtor.VisibleColumns.Contains(oColumn.Name);
                oConfig.VisibleColumns.Add(oColConfig);
            }
            // The parent entry is added before its children are visited, so the settings list
            // holds tables in depth-first order.
            ret.Tables.Add(oConfig);
            if (oTableDescribtor.Relations != null)
            {
                foreach (GridRelationDescriptor oRelation in oTableDescribtor.Relations)
                {
                    GetCuurentVisibleColumns(ret, oRelation.ChildTableDescriptor);
                }
            }
        }
    }
}
