/*
 * A grid static cell renderer that only passes its grid and cell model to the base.
 */
using Syncfusion.Windows.Forms.Grid;

namespace paConsole.UI
{
    public class TimespanCellRenderer : GridStaticCellRenderer
    {
        public TimespanCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }
    }
}
