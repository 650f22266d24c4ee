/*
 * A read-only image column whose cells come from a progress cell template.
 */
using System.Windows.Forms;

namespace paConsole.UI.Wizards
{
    public class DataGridViewProgressBarColumn : DataGridViewImageColumn
    {
        public DataGridViewProgressBarColumn()
        {
            // The grid clones this template for each new row's cell.
            this.CellTemplate = new DataGridViewProgressCell();
            this.ReadOnly = true;

        }
    }
}
