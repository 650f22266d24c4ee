// Stands in for the forms of the DotNetBar control library (MetroForm, Office2007Form,
// Office2007RibbonForm): plain Windows Forms forms that keep the extra caption settings.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Metro
{
    /// <summary>A form in the Metro look (MetroForm) on Form.</summary>
    public class MetroForm : Form
    {
        public Font CaptionFont { get; set; }
        public Color BorderColor { get; set; }
        public bool CloseBoxVisible { get; set; } = true;
        public bool RenderFormIcon { get; set; } = true;
        public bool RenderFormText { get; set; } = true;
    }
}

namespace DevComponents.DotNetBar
{
    /// <summary>A form in the Office 2007 look (Office2007Form) on Form.</summary>
    public class Office2007Form : Form
    {
        public bool EnableGlass { get; set; }
        public Font CaptionFont { get; set; }
        public bool CaptionVisible { get; set; } = true;
        public string TitleText { get; set; } = "";
        public int TopLeftCornerSize { get; set; }
        public int TopRightCornerSize { get; set; }
        public int BottomLeftCornerSize { get; set; }
        public int BottomRightCornerSize { get; set; }
    }

    /// <summary>A form in the Office look (OfficeForm) on Form.</summary>
    public class OfficeForm : Form { }

    /// <summary>A form that hosts a ribbon (Office2007RibbonForm) on Form.</summary>
    public class Office2007RibbonForm : Office2007Form
    {
    }

    /// <summary>Message boxes (MessageBoxEx) shown through MessageBox.</summary>
    public static class MessageBoxEx
    {
        public static bool UseSystemLocalizedString { get; set; }
        public static bool EnableGlass { get; set; }

        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, text);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(owner, text, caption, buttons);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool topMost) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
    }
}
