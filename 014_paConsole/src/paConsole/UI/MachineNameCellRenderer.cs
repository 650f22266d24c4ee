/*
 * A grid static cell renderer with no behaviour of its own, created by MachineNameCellModel.
 */
using Syncfusion.Windows.Forms.Grid;

namespace paConsole.UI
{
    public class MachineNameCellRenderer : GridStaticCellRenderer
    {
        public MachineNameCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }       
    }
}
