using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    /// <summary>
    /// Edits the body of a script action: a multi-line text box whose text is the script.
    /// </summary>
    public class ScriptControl : UserControl
    {
        private readonly TextBox _text;

        public ScriptControl()
        {
            _text = new TextBox { Multiline = true, AcceptsReturn = true, AcceptsTab = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9F) };
            Controls.Add(_text);
        }

        /// <summary>
        /// The script text as shown and edited in the box.
        /// </summary>
        public string Script
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }
    }
}
