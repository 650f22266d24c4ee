/*
 * Edits a send-message action: InitFormPropertyBag fills a title box, a multiline message box and
 * an icon drop-down from a property bag, and SetProperties writes them back into an ActionConfig
 * along with fixed wait and timeout values. The title and the options are stored in an encoded
 * form, so the two methods undo each other: a fixed prefix is added to the title on save and
 * stripped on load, and the TopMostOption bit is combined with the icon on save and removed on
 * load. The drop-down holds MessageBoxIconFixed values, which the two mapping methods convert to
 * and from MessageBoxIcon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    [ToolboxItem(false)]
    public partial class SendMessageDialog : UserControl, IActionUIComponent
    {
        /// <summary>
        /// Every saved title starts with this prefix, and InitFormPropertyBag strips it again so
        /// the user edits only their own part.
        /// </summary>
        private const string MsgFromAdmin = "Message from Contoso";
        /// <summary>
        /// Bit OR-ed into the saved messageOptions together with the icon value.
        /// </summary>
        private const int TopMostOption = 262144;

        public SendMessageDialog()
        {
            InitializeComponent();
            // Because the enum values are the data source, SelectedItem is a boxed
            // MessageBoxIconFixed, which MapToMessageBoxIcon casts back.
            cmbIcon.DataSource = Enum.GetValues(typeof(MessageBoxIconFixed));
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            ActionProperty title;
            if (args.PropertyBag.TryGetValue("title", out title))
            {
                string valTitle = title.GetValue() as string;
                // Example: a stored title made of the prefix followed by " - Hello" loses the
                // prefix here and the separator below, so the box shows "Hello"; a title without
                // the prefix is shown unchanged.
                if (!string.IsNullOrEmpty(valTitle) && valTitle.StartsWith(MsgFromAdmin))
                {
                    valTitle = valTitle.Remove(0, MsgFromAdmin.Length);
                    if (!string.IsNullOrEmpty(valTitle) && valTitle.StartsWith(" - "))
                    {
                        valTitle = valTitle.Remove(0, " - ".Length);
                    }
                }
                txtTitle.Text = valTitle;
            }

            ActionProperty message;
            if (args.PropertyBag.TryGetValue("message", out message))
                txtMessage.Text = message.GetValue() as string;

            ActionProperty messageOptions;
            if (args.PropertyBag.TryGetValue("messageoptions", out messageOptions))
            {
                int messageOptionsVal = Convert.ToInt32(messageOptions.GetValue());
                // Removes the TopMostOption bit written by SetProperties: 262144 | 16 (Error) is
                // 262160, and XOR with 262144 leaves 16, which maps to MessageBoxIconFixed.Error.
                messageOptionsVal ^= TopMostOption;
                cmbIcon.SelectedItem = MapToFixedMessageBoxIcon((MessageBoxIcon)messageOptionsVal);
            }
        }

        private Image _image;

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            // An empty title box saves only the prefix, with no separator.
            string title = MsgFromAdmin;
            if (!string.IsNullOrEmpty(txtTitle.Text))
                title += " - " + txtTitle.Text;
            SetProperty(oActionConfig, "title", title);

            SetProperty(oActionConfig, "message", txtMessage.Text);
            // Wait and a timeout of 20 are always written, since the form has no controls for
            // them.
            SetProperty(oActionConfig, "wait", true);
            SetProperty(oActionConfig, "messageTimeout", 20);

            MessageBoxIcon icon = MessageBoxIcon.None;
            // SelectedIndex is -1 when nothing is selected, and then the None icon is saved.
            if (cmbIcon.SelectedIndex >= 0)
            {
                icon = MapToMessageBoxIcon(cmbIcon.SelectedItem);
            }
            int messageOptions = TopMostOption | (int)icon;
            SetProperty(oActionConfig, "messageOptions", messageOptions);
        }

        private MessageBoxIcon MapToMessageBoxIcon(object val)
        {
            switch ((MessageBoxIconFixed)val)
            {
                case MessageBoxIconFixed.None:
                    return MessageBoxIcon.None;
                case MessageBoxIconFixed.Error:
                    return MessageBoxIcon.Error;
                case MessageBoxIconFixed.Question:
                    return MessageBoxIcon.Question;
                case MessageBoxIconFixed.Warning:
                    return MessageBoxIcon.Warning;
                case MessageBoxIconFixed.Information:
                    return MessageBoxIcon.Information;
                default:
                    return MessageBoxIcon.None;
            }
        }

        private MessageBoxIconFixed MapToFixedMessageBoxIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return MessageBoxIconFixed.Error;
                case MessageBoxIcon.Information:
                    return MessageBoxIconFixed.Information;
                case MessageBoxIcon.None:
                    return MessageBoxIconFixed.None;
                case MessageBoxIcon.Question:
                    return MessageBoxIconFixed.Question;
                case MessageBoxIcon.Warning:
                    return MessageBoxIconFixed.Warning;
                // Any MessageBoxIcon value outside the five listed members maps to None.
                default:
                    return MessageBoxIconFixed.None;
            }
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // No check is made, so any title, message or icon, including empty ones, is accepted.
            return true;
        }

        private void SetProperty(ActionConfig oActionConfig, string key, object val)
        {
            oActionConfig.SetProperty(key, val);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
