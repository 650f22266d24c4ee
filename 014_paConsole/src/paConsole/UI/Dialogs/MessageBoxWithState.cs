using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// A message box with a "don't show this again" check box. A remembered answer is returned
    /// at once without showing the box, just as if the user had clicked it again.
    /// </summary>
    public static class MessageBoxWithState
    {
        public static DialogResult Show(MessageBoxProperties properties)
        {
            bool checkBoxChecked;
            return Show(properties, out checkBoxChecked);
        }

        public static DialogResult Show(MessageBoxProperties properties, out bool checkBoxChecked)
        {
            bool addedToRegistry;
            return Show(properties, out checkBoxChecked, out addedToRegistry, null);
        }

        /// <summary>
        /// checkBoxChecked tells whether the user ticked the box; addedToRegistry whether the
        /// answer was stored, which it is only when it matches RememberOnlyOnThisResult (if set).
        /// </summary>
        public static DialogResult Show(MessageBoxProperties properties, out bool checkBoxChecked, out bool addedToRegistry, IWin32Window owner)
        {
            checkBoxChecked = false;
            addedToRegistry = false;
            bool remembers = !string.IsNullOrEmpty(properties.RegistrySubKey) && !string.IsNullOrEmpty(properties.RegistryValue);
            if (remembers)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(properties.RegistrySubKey))
                {
                    object stored = key == null ? null : key.GetValue(properties.RegistryValue);
                    DialogResult remembered;
                    if (stored != null && Enum.TryParse(stored.ToString(), out remembered))
                    {
                        checkBoxChecked = true;
                        return remembered;
                    }
                }
            }

            DialogResult result;
            using (Form form = CreateForm(properties, remembers && properties.ShowCheckBox))
            {
                result = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                CheckBox checkBox = form.Tag as CheckBox;
                checkBoxChecked = checkBox != null && checkBox.Checked;
            }

            if (checkBoxChecked && (properties.RememberOnlyOnThisResult == DialogResult.None || properties.RememberOnlyOnThisResult == result))
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(properties.RegistrySubKey))
                {
                    key.SetValue(properties.RegistryValue, result.ToString());
                    addedToRegistry = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The answer remembered for these properties, read without showing the box (for callers
        /// that may not ask the user); DialogResult.None when no answer is stored.
        /// </summary>
        public static DialogResult ReadPropertiesFromRegistry(MessageBoxProperties properties)
        {
            if (string.IsNullOrEmpty(properties.RegistrySubKey) || string.IsNullOrEmpty(properties.RegistryValue))
                return DialogResult.None;

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(properties.RegistrySubKey))
            {
                object stored = key == null ? null : key.GetValue(properties.RegistryValue);
                DialogResult remembered;
                if (stored != null && Enum.TryParse(stored.ToString(), out remembered))
                    return remembered;
            }
            return DialogResult.None;
        }

        private static Form CreateForm(MessageBoxProperties properties, bool showCheckBox)
        {
            Form form = new Form
            {
                Text = properties.Caption ?? string.Empty,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                AutoSize = properties.PrefferedDialogWidth <= 0 && properties.PrefferedDialogHeight <= 0,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(10)
            };
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, ColumnCount = 2 };
            Icon icon = ToIcon(properties.MessageBoxIcons);
            if (icon != null)
                layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
            layout.Controls.Add(new Label
            {
                Text = properties.Message ?? string.Empty,
                AutoSize = true,
                MaximumSize = new Size(properties.PrefferedDialogWidth > 0 ? properties.PrefferedDialogWidth - 80 : 420, 0),
                Font = new Font(Control.DefaultFont.FontFamily, properties.FontSize)
            }, 1, 0);
            if (showCheckBox)
            {
                CheckBox checkBox = new CheckBox { Text = properties.CheckBoxText, AutoSize = true };
                layout.Controls.Add(checkBox, 1, 1);
                form.Tag = checkBox;
            }
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            DialogResult[] results = ToResults(properties.MessageBoxButtons);
            for (int i = results.Length - 1; i >= 0; i--)
            {
                Button button = new Button { Text = results[i].ToString(), DialogResult = results[i] };
                buttons.Controls.Add(button);
                if (i == (int)properties.MessageBoxDefaultButton / 0x100)
                    form.AcceptButton = button;
                if (results[i] == DialogResult.Cancel || results.Length == 1)
                    form.CancelButton = button;
            }
            layout.Controls.Add(buttons, 1, 2);
            form.Controls.Add(layout);
            if (!form.AutoSize)
                form.ClientSize = new Size(Math.Max(properties.PrefferedDialogWidth, 200), Math.Max(properties.PrefferedDialogHeight, 120));
            return form;
        }

        private static DialogResult[] ToResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        private static Icon ToIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    return SystemIcons.Error;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }
    }
}
