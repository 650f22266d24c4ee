using System.Windows.Forms;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// A check box column whose cells can be disabled one by one (see DataGridViewDisableCheckBoxCell).
    /// </summary>
    public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewDisableCheckBoxColumn()
            : this(false)
        {
        }

        public DataGridViewDisableCheckBoxColumn(bool threeState)
            : base(threeState)
        {
            this.CellTemplate = new DataGridViewDisableCheckBoxCell(threeState);
        }
    }
}
