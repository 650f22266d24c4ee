// Stands in for the Syncfusion grid-to-spreadsheet converter (namespaces
// Syncfusion.GroupingGridExcelConverter and Syncfusion.GridExcelConverter): it writes a grouping
// grid's visible column headers in the first row of a worksheet and each record's values below.
using System;
using System.ComponentModel;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.XlsIO;

namespace Syncfusion.GridExcelConverter
{
    [Flags]
    public enum ConverterOptions { Default = 0, Visible = 1, ColumnHeaders = 2, RowHeaders = 4 }
}

namespace Syncfusion.GroupingGridExcelConverter
{
    using Syncfusion.GridExcelConverter;

    public class GroupingGridExcelConverterControl : Component
    {
        /// <summary>Copies the grid's visible columns and records into the worksheet, headers first.</summary>
        public void GroupingGridToExcel(GridGroupingControl grid, IWorksheet sheet, ConverterOptions options)
        {
            int column = 1;
            foreach (GridVisibleColumnDescriptor visible in grid.TableDescriptor.VisibleColumns)
            {
                GridColumnDescriptor descriptor = grid.TableDescriptor.Columns[visible.Name];
                sheet[1, column].Text = descriptor?.HeaderText ?? visible.Name;
                int row = 2;
                foreach (Record record in grid.Table.Records)
                {
                    object value = descriptor == null ? null : record.GetValue(descriptor.MappingName);
                    if (value != null) sheet[row, column].Value2 = value is string || value is double || value is int || value is long || value is decimal ? value : value.ToString();
                    row++;
                }
                column++;
            }
        }
    }
}
