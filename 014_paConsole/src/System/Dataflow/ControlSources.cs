using System.Windows.Forms;

namespace System.Dataflow
{
    /// <summary>
    /// Sources over Windows Forms controls: each delivers the control's current value when the
    /// control raises its change event.
    /// </summary>
    public static class ControlSources
    {
        public static Source<string> ToSource(this TextBoxBase textBox)
        {
            var source = new FuncSource<string>(() => textBox.Text);
            textBox.TextChanged += (sender, e) => source.Deliver();
            return source;
        }

        public static Source<bool> ToSource(this CheckBox checkBox)
        {
            var source = new FuncSource<bool>(() => checkBox.Checked);
            checkBox.CheckedChanged += (sender, e) => source.Deliver();
            return source;
        }

        public static Source<bool> ToSource(this RadioButton radioButton)
        {
            var source = new FuncSource<bool>(() => radioButton.Checked);
            radioButton.CheckedChanged += (sender, e) => source.Deliver();
            return source;
        }

        public static Source<DataGridViewSelectedRowCollection> ToSelectedRowsSource(this DataGridView grid)
        {
            var source = new FuncSource<DataGridViewSelectedRowCollection>(() => grid.SelectedRows);
            grid.SelectionChanged += (sender, e) => source.Deliver();
            return source;
        }
    }
}
