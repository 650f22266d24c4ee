/*
 * Shows the result of an availability check for an account name or e-mail address as a small panel
 * with a header, a message, an icon and a two-colour gradient. The three-argument constructor and
 * Init both call SetControl, which picks the green colours and the good image when the value is
 * available, and the red colours and the bad image otherwise.
 */
using System.Windows.Forms;

namespace paConsole.UI.LoginWizards
{
    public partial class AvailabilityResultControl : UserControl
    {
        public AvailabilityResultControl()
        {
            InitializeComponent();
        }

        public AvailabilityResultControl(bool IsNameProp, bool IsAvailable, int duration)
        {
            InitializeComponent();
            SetControl(IsNameProp, IsAvailable);
        }

        /// <summary>
        /// Reapplies the header, text, image and colours to an existing control.
        /// </summary>
        public void Init(bool IsNameProp, bool IsAvailable, int duration)
        {
            SetControl(IsNameProp, IsAvailable);
        }

        private void SetControl(bool IsNameProp, bool IsAvailable)
        {
            lblHeader.Text = GetHeaderText(IsNameProp);
            lblText.Text = GetText(IsNameProp, IsAvailable);

            if (IsAvailable)
                pictureBox1.Image = GoodImage;
            else
                pictureBox1.Image = BadImage;

            SetColor(IsAvailable);
        }

        private string GetHeaderText(bool IsNameProp)
        {
            if (IsNameProp)
                return NameHeader;
            
            return MailHeader;
        }

        private void SetColor(bool IsAvailable)
        {
            if (IsAvailable)
            {
                panelEx1.Style.BackColor1.Color = Good1;
                panelEx1.Style.BackColor2.Color = Good2;
            }
            else
            {
                panelEx1.Style.BackColor1.Color = Bad1;
                panelEx1.Style.BackColor2.Color = Bad2;
            }
        }

        /// <summary>
        /// Builds the message from a template chosen by availability and a field name chosen by
        /// IsNameProp; e.g. IsNameProp true and IsAvailable false give "Account name is already in
        /// use".
        /// </summary>
        private string GetText(bool IsNameProp, bool IsAvailable)
        {
            string format = "";
            if (IsAvailable)
                format = "{0} is available";
            else
                format = "{0} is already in use";

            if (IsNameProp)
                format = string.Format(format, "Account name");
            else
                format = string.Format(format, "E-mail address");

            return format;
        }
    }
}
