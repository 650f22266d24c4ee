using System;
using System.Windows.Forms;

namespace CalnoRix.Controls.AboutDialog
{
    /// <summary>
    /// A read-only rich text box for showing a message: it takes no focus, so no caret or
    /// selection appears in it, while its links still raise LinkClicked.
    /// </summary>
    public class NonSelectableRichTextBox : RichTextBox
    {
        public NonSelectableRichTextBox()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Hand the focus on, so the text never shows a caret.
            if (Parent != null)
            {
                Parent.SelectNextControl(this, true, true, true, true);
            }
        }
    }
}
