using System.Windows.Forms;

namespace CalnoRix.Controls.Transparent
{
    /// <summary>
    /// A read-only rich text box used as a label: it takes no focus, so dialogs that walk their
    /// controls for tab stops pass over it.
    /// </summary>
    public class TransparentRichTextBox : RichTextBox
    {
        public TransparentRichTextBox()
        {
            ReadOnly = true;
            BorderStyle = BorderStyle.None;
            TabStop = false;
        }
    }
}
