/*
 * Builds a new control from a template control. A Label copy gets only the template's text. A
 * ComboBoxEx copy gets the template's items and selected index. Every other type throws
 * NotSupportedException.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System.Windows.Forms;

namespace paConsole.UI.Factory
{
    public class ControlFactory
    {
        public Control Create(Control templateControl)
        {
            // A null template fails both type checks and reaches the throw, where
            // templateControl.GetType() is called on it.
            if (templateControl is Label)
            {
                return new Label()
                {
                    Text = templateControl.Text
                };
            }
            if (templateControl is ComboBoxEx)
            {
                return Clone(templateControl as ComboBoxEx);
            }
            throw new System.NotSupportedException(string.Format("Control {0} clone is not supported"
                , templateControl.GetType()));
        }

        /// <summary>
        /// The new combo holds the template's own item objects, not copies of them.
        /// </summary>
        private ComboBoxEx Clone(ComboBoxEx template)
        {
            var combo = new ComboBoxEx();
            foreach (var item in template.Items)
            {
                combo.Items.Add(item);
            }
            // This runs after the items are copied, so a template index such as 2 is valid in a
            // combo that now holds the same three items.
            combo.SelectedIndex = template.SelectedIndex;
            return combo;
        }
    }
}
