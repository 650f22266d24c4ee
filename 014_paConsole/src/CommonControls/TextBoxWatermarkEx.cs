/*
 * A Windows Forms text box that shows hint text in the gray ScrollBar system color while in
 * watermark mode, and the normal WindowText color otherwise. The mouse and leave handlers are
 * public but not attached in the constructor, so the host form must wire them to MouseDown, Click
 * and Leave. In watermark mode a click or a right mouse-down clears the box. Leaving it empty
 * turns watermark mode back on, which writes the watermark text in again.
 */
namespace CommonControls
{
    using System.Windows.Forms;
    using System.Drawing;
    using System;
    using System.Data.OleDb;
    using CalnoRix.Agent.Common;
    using CalnoRix.Agent.General;

    public class TextBoxWatermarkEx : TextBox
    {
        #region Private Data Members
        private bool _waterMarkMode = true;
        private string _waterMarkText = String.Empty;
        #endregion

        public TextBoxWatermarkEx()
            : base()
        {
            _waterMarkMode = true;
        }

        public bool WaterMarkMode
        {
            get
            {
                return _waterMarkMode;
            }
            set
            {
                _waterMarkMode = value;
                if (!_waterMarkMode)
                {
                    ForeColor = System.Drawing.SystemColors.WindowText;
                }
                else
                {
                    // Turning the mode on replaces whatever Text holds with the stored watermark
                    // text, which is empty until WaterMarkText is set.
                    this.Text = _waterMarkText;
                    ForeColor = System.Drawing.SystemColors.ScrollBar;
                }
            }
        }

        public string WaterMarkText
        {
            get
            {
                return _waterMarkText;
            }
            set
            {
                _waterMarkText = value;
            }
        }

        public void SearchTextBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button clears here; a left click is handled by the Click handler.
            if (e.Button == MouseButtons.Right && WaterMarkMode)
            {
                Clear();
            }
        }

        public void searchTextBox_Click(object sender, EventArgs e)
        {
            if (WaterMarkMode)
                Clear();

        }

        public void searchTextBox_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Text))
            {
                WaterMarkMode = true;
            }
        }

        public void ResetSearchBox()
        {
            // Skipped when the box is empty or already reads "Search". Otherwise Text ends up as
            // WaterMarkText, because setting WaterMarkMode to true overwrites the "Search" written
            // just above.
            if (!string.IsNullOrEmpty(Text) && !Text.Equals("Search"))
            {
                Text = "Search";
                ForeColor = System.Drawing.SystemColors.ScrollBar;
                WaterMarkMode = true;
            }
        }

    }
}
