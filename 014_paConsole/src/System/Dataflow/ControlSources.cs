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
    }
}
