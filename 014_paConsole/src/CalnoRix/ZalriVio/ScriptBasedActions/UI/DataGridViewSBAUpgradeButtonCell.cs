/*
 * Provides a grid button column whose cells draw as a live button only when the bound row's
 * script-based action has an update available that is not already downloading. The column holds a
 * store reference. When a cell paints, it reads its row's SBADescriptor and looks up the version
 * in that store's SBACollection by root id and action id. In every other case it paints only the
 * background and border, so the cell looks empty. The column's Store must be set before the grid
 * paints, or every cell stays blank.
 */
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using DevComponents.DotNetBar.Controls;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
	public class DataGridViewSBAUpgradeButtonColumn : DataGridViewDisableButtonColumn
	{
		public DataGridViewSBAUpgradeButtonColumn()
		{
			// Each cell the grid creates for this column is cloned from this template, so the
			// column's cells are the upgrade kind.
			this.CellTemplate = new DataGridViewSBAUpgradeButtonCell();
		}
		private ZalriVioStore _Store;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public ZalriVioStore Store
		{
			get { return _Store; }
			set
			{
				_Store = value;
			}
		}
	}
    public class DataGridViewSBAUpgradeButtonCell : DataGridViewButtonXCell
    {
        public DataGridViewSBAUpgradeButtonCell()
            : base()
        {
        }
        /// <summary>
        /// Returns true only when the row, its bound descriptor, the column's store and a version
        /// entry all exist, and that version has updates and is not downloading. Any exception
        /// during the lookup is swallowed and also yields false, so a failing store lookup just
        /// hides the button.
        /// </summary>
        protected bool ShouldPaintEnabled()
        {
            try
            {
                DataGridViewRow row = this.OwningRow;
                if (row == null) return false;
                SBADescriptor sbaDescriptor = row.DataBoundItem as SBADescriptor;
                if (sbaDescriptor == null) return false;
                DataGridViewSBAUpgradeButtonColumn col = this.OwningColumn as DataGridViewSBAUpgradeButtonColumn;
                if (col == null || col.Store == null) return false;
                var version = col.Store.SBACollection.TryGetVersion(sbaDescriptor.RootSBAId, sbaDescriptor.SBAId);
                if (version != null && version.HasUpdates && !version.IsDownloading) return true;
            }
            catch 
            {
            }
            return false;
        }
        public override object Clone()
        {
            DataGridViewSBAUpgradeButtonCell cell = (DataGridViewSBAUpgradeButtonCell)base.Clone();
            return cell;
        }

        /// <summary>
        /// In the disabled case, only the background and border parts that were requested get
        /// drawn, and the button face is skipped. Otherwise drawing is handed to the base button
        /// cell unchanged.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (!this.ShouldPaintEnabled())
            {
                if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
                {
                    SolidBrush cellBackground = new SolidBrush(cellStyle.BackColor);
                    graphics.FillRectangle(cellBackground, cellBounds);
                    cellBackground.Dispose();
                }
                if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
                {
                    PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }
            }
            else
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState,
                    value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts);
            }
        }
    }
}
