using System.Windows.Forms;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// What a MessageBoxWithState shows, and where it remembers the answer of a user who ticks
    /// its check box: the value RegistryValue under HKEY_CURRENT_USER\RegistrySubKey. With
    /// RememberOnlyOnThisResult set, only that answer is remembered.
    /// </summary>
    public class MessageBoxProperties
    {
        public MessageBoxProperties()
        {
            MessageBoxButtons = MessageBoxButtons.OK;
            MessageBoxIcons = MessageBoxIcon.None;
            MessageBoxDefaultButton = MessageBoxDefaultButton.Button1;
            ShowCheckBox = true;
            CheckBoxText = "Do not show this message again";
            FontSize = 8.25f;
            RememberOnlyOnThisResult = DialogResult.None;
        }

        public string Caption { get; set; }

        public string Message { get; set; }

        public MessageBoxButtons MessageBoxButtons { get; set; }

        public MessageBoxIcon MessageBoxIcons { get; set; }

        public MessageBoxDefaultButton MessageBoxDefaultButton { get; set; }

        public string RegistrySubKey { get; set; }

        public string RegistryValue { get; set; }

        /// <summary>
        /// None remembers any answer.
        /// </summary>
        public DialogResult RememberOnlyOnThisResult { get; set; }

        public bool ShowCheckBox { get; set; }

        public string CheckBoxText { get; set; }

        /// <summary>
        /// No caller gives a link, so the box has none to show; callers only turn it off.
        /// </summary>
        public bool ShowLinkLabel { get; set; }

        public float FontSize { get; set; }

        /// <summary>
        /// The dialog's size in pixels; 0 keeps the size that fits the message.
        /// </summary>
        public int PrefferedDialogHeight { get; set; }

        public int PrefferedDialogWidth { get; set; }
    }
}
