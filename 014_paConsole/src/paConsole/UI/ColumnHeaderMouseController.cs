/*
 * Shows a delayed tooltip describing a grid column while the mouse rests on its header cell.
 * HitTest, part of the IMouseController contract, records in MouseLocation whether the point is on
 * a column header. MouseHover, also reached through the grid's CellMouseHover event, then looks up
 * that column in the schema table chosen by SetTableDescriptor, fills the shared tooltip info,
 * stores the cell's screen point and starts the timer. DelayTimer_Tick shows the tooltip there
 * once the 2000 ms interval passes. Leaving a cell runs CancelMode, which clears MouseLocation,
 * stops the timer and hides and disables the tooltip; no tooltip appears until SetTableDescriptor
 * has set a table.
 */
using Syncfusion.Windows.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using DevComponents.DotNetBar;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CalnoRix.ZalriVio.Schema;

namespace paConsole.UI
{
    /// <summary>
    /// Tooltip implementation for column headers
    /// </summary>
    public class ColumnHeaderMouseController : IMouseController
    {
        /// <summary>
        /// Hit test value returned while the mouse is over a column header
        /// </summary>
        private const int HeaderHitTest = 4;
        /// <summary>
        /// Tooltip 
        /// </summary>
        private SuperTooltip m_tooltip;
        /// <summary>
        /// Grid Control
        /// </summary>
        private GridControlBase m_grid;
        /// <summary>
        /// Single tooltip info registered for the grid in the constructor; MouseHover rewrites its
        /// header and body text for each column instead of creating a new one.
        /// </summary>
        private SuperTooltipInfo m_tooltipInfo;
        /// <summary>
        /// Schema table whose field descriptors supply the tooltip text; while it is null,
        /// MouseHover returns at once.
        /// </summary>
        CalnoRix.ZalriVio.Schema.ZalriVioTableSchema tableDescriptor;

        private GridGroupingControl gridGroupingControl;
        /// <summary>
        /// Grid-relative point of the last hover; a second hover at exactly the same point hides
        /// the tooltip instead of starting the timer again.
        /// </summary>
        private Point prevToolTipPoint = Point.Empty;
        /// <summary>
        /// Screen point where the timer tick shows the tooltip; Point.Empty means there is nothing
        /// to show.
        /// </summary>
        private Point toolTipPoint = Point.Empty;
        private Timer delayTimer;
        /// <summary>
        /// Holds 0 or HeaderHitTest: HitTest sets it, CancelMode resets it, and MouseHover only
        /// goes on when it equals HeaderHitTest.
        /// </summary>
        private int MouseLocation;

        public ColumnHeaderMouseController(GridGroupingControl grid, SuperTooltip control, Timer oDelayTimer)
        {
            gridGroupingControl = grid;
            var gridControl = grid.TableControl;

            this.m_grid = gridControl;
            m_tooltip = control;
            this.m_tooltipInfo = new SuperTooltipInfo();
            m_tooltipInfo.Color = control.DefaultTooltipSettings.Color;
            m_tooltipInfo.Color = eTooltipColor.Lemon;
            control.SetSuperTooltip(grid, m_tooltipInfo);

            // The tooltip starts disabled; MouseHover enables it only after a column description
            // is found, and CancelMode disables it again.
            control.Enabled = false;

            gridControl.TopRowChanging += gridControl_TopRowChanging;
            gridControl.LeftColChanging += gridControl_LeftColChanging;
            gridControl.CellMouseHover += gridControl_CellMouseHover;
            gridControl.CellMouseHoverLeave += gridControl_CellMouseHoverLeave;
            delayTimer = oDelayTimer;
            delayTimer.Interval = 2000;
            delayTimer.Tick += DelayTimer_Tick;
        }

        private void DelayTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, so each started hover shows the tooltip at
            // most once.
            delayTimer.Stop();

            if (toolTipPoint == Point.Empty)
                return;
            m_tooltip.ShowTooltip(gridGroupingControl, toolTipPoint);
        }

        public void SetTableDescriptor(string tableName)
        {
            // A null or empty name clears the descriptor, which turns header tooltips off.
            if (string.IsNullOrEmpty(tableName))
            {
                tableDescriptor = null;
                return;
            }
            tableDescriptor = ZalriVioSchemaFactory.Schema[tableName];
        }

        private void gridControl_CellMouseHoverLeave(object sender, GridCellMouseEventArgs e)
        {
            MouseHoverLeave(EventArgs.Empty);
        }

        private void gridControl_CellMouseHover(object sender, GridCellMouseEventArgs e)
        {
            MouseHover(e.MouseEventArgs);
        }

        private void gridControl_LeftColChanging(object sender,
                                                        GridRowColIndexChangingEventArgs e)
        {
        }

        private void gridControl_TopRowChanging(object sender, GridRowColIndexChangingEventArgs e)
        {
        }


        /// <summary>
        /// Succeeds only when the cell's display element is a header that has a column; any
        /// exception thrown while reading the grid model counts as not a header.
        /// </summary>
        private bool DescribeColumn(int rowIndex, int colIndex, out GridColumnDescriptor cd)
        {
            cd = null;
            try
            {
                GridTableCellStyleInfo ti = this.m_grid.Model[colIndex, rowIndex] as GridTableCellStyleInfo;

                if (ti == null || ti.TableCellIdentity == null || ti.TableCellIdentity.DisplayElement == null)
                    return false;

                if (ti.TableCellIdentity.DisplayElement.Kind == DisplayElementKind.Header &&
                    ti.TableCellIdentity.Column != null)
                {
                    cd = ti.TableCellIdentity.Column;
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        private bool MouseOverHeader()
        {
            // Reports whether the tooltip is already visible, so MouseHover leaves a showing
            // tooltip untouched.
            return m_tooltip.IsTooltipVisible;
        }


        public void CancelMode()
        {
            MouseLocation = 0;
            delayTimer.Stop();
            m_tooltip.HideTooltip();
            m_tooltip.Enabled = false;

        }

        public Cursor Cursor
        {
            get { return null; }
        }

        /// <summary>
        /// Returns HeaderHitTest for a point on a column header cell and 0 for any other point,
        /// recording the same value for MouseHover.
        /// </summary>
        public int HitTest(System.Windows.Forms.MouseEventArgs e, IMouseController controller)
        {
            MouseLocation = 0;
            Point point = new Point(e.X, e.Y);

            int rowIndex, colIndex;
            m_grid.PointToRowCol(point, out rowIndex, out colIndex);
            GridColumnDescriptor gcd;
            if (DescribeColumn(colIndex, rowIndex, out gcd))
            {
                MouseLocation = HeaderHitTest;
            }

            return MouseLocation;
        }


        public void MouseDown(MouseEventArgs e)
        {
        }

        public void MouseHover(MouseEventArgs e)
        {
            if (MouseLocation != HeaderHitTest ||
                tableDescriptor == null)
                return;


            // Here starts the tooiltip logic
            if (MouseOverHeader())
                return;

            int rowIndex, colIndex;

            Point point = new Point(e.X, e.Y);

            if (prevToolTipPoint != Point.Empty && prevToolTipPoint == point)
            {
                m_tooltip.HideTooltip();
                return;
            }

            prevToolTipPoint = point;

            m_grid.PointToRowCol(point, out rowIndex, out colIndex, -1);
            GridColumnDescriptor gcd;
            bool six;
            // The cell's grid indices become visible client row and column, then a client point,
            // then screen coordinates, so the tooltip is placed at the cell's position rather than
            // at the cursor.
            int row = m_grid.ViewLayout.RowIndexToVisibleClient(rowIndex, out six);
            int col = m_grid.ViewLayout.ColIndexToVisibleClient(colIndex, out six);
            point = m_grid.ViewLayout.ClientRowColToPoint(row, col, GridCellSizeKind.Default);
            point = m_grid.PointToScreen(point);
            if (!DescribeColumn(colIndex, rowIndex, out gcd))
            {
                m_tooltip.HideTooltip();
                return;
            }
            // Field descriptor looked up by the column name; without a field or a description the
            // method returns before the timer is started.
            ZalriVioFieldDescriptor fd = tableDescriptor[gcd.Name];
            if (fd == null || fd.Description == null)
                return;
            m_tooltipInfo.HeaderText = fd.Header;
            m_tooltipInfo.BodyText = fd.Description;
            m_tooltip.Enabled = true;
            toolTipPoint = point;
            delayTimer.Start();
        }

        public void MouseHoverEnter()
        {
        }

        public void MouseHoverLeave(EventArgs e)
        {
            CancelMode();
        }

        public void MouseMove(System.Windows.Forms.MouseEventArgs e)
        {
        }

        public void MouseUp(System.Windows.Forms.MouseEventArgs e)
        {
        }

        public string Name
        {
            get { return "columnHeaderTooltip"; }
        }
    }
}
