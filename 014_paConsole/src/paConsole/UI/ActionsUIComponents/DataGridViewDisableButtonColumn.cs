using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// A button column whose cells can be disabled one by one (see DataGridViewDisableButtonCell).
    /// </summary>
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            this.CellTemplate = new DataGridViewDisableButtonCell();
        }

        /// <summary>
        /// The image drawn on the column's buttons (greyed on a disabled cell); none when null.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// The button color scheme and style the column was designed with.
        /// </summary>
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }

        /// <summary>
        /// Whether the column's buttons can be clicked: set on the cell template, so new rows take
        /// it, and on the column's cells already in the grid.
        /// </summary>
        public bool Enabled
        {
            get
            {
                DataGridViewDisableButtonCell template = this.CellTemplate as DataGridViewDisableButtonCell;
                return template == null || template.Enabled;
            }
            set
            {
                DataGridViewDisableButtonCell template = this.CellTemplate as DataGridViewDisableButtonCell;
                if (template != null)
                {
                    template.Enabled = value;
                }

                if (this.DataGridView == null)
                {
                    return;
                }

                foreach (DataGridViewRow row in this.DataGridView.Rows)
                {
                    DataGridViewDisableButtonCell cell = row.Cells[this.Index] as DataGridViewDisableButtonCell;
                    if (cell != null)
                    {
                        cell.Enabled = value;
                    }
                }
                this.DataGridView.InvalidateColumn(this.Index);
            }
        }
    }
}
