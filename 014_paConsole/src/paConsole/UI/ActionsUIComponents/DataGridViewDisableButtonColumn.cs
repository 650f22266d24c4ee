using System.Windows.Forms;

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
    }
}
