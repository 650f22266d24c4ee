using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using Dashboards.Shared;

namespace CalnoRix.FileMasterUI.Dialogs
{
    /// <summary>
    /// The dialog of a files dashboard action: it shows one action page (an IFilesDashboardUC) with
    /// its title and description, and the page's advanced "Targets" panel on demand. OK asks the page
    /// to validate its input; when it is valid the page's response (instances, source, target and its
    /// own settings in Tag) is kept for the caller.
    /// </summary>
    public class FilesDashboardActionWizard : MetroForm
    {
        private IFilesDashboardUC _page;
        private Control _advancedControl;

        private readonly Label _descriptionLabel;
        private readonly Panel _pagePanel;
        private readonly Panel _advancedPanel;
        private readonly Button _advancedButton;
        private readonly Button _okButton;
        private readonly Button _cancelButton;

        public FilesDashboardActionWizard()
        {
            _descriptionLabel = new Label() { Dock = DockStyle.Top, Height = 48, Padding = new Padding(6) };
            _pagePanel = new Panel() { Dock = DockStyle.Fill };
            _advancedPanel = new Panel() { Dock = DockStyle.Right, Width = 260, Visible = false };

            Panel buttonsPanel = new Panel() { Dock = DockStyle.Bottom, Height = 36 };
            _advancedButton = new Button() { Text = "Targets >>", Left = 6, Top = 6, Width = 90 };
            _okButton = new Button() { Text = "OK", Width = 75, Top = 6, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            _cancelButton = new Button() { Text = "Cancel", Width = 75, Top = 6, Anchor = AnchorStyles.Top | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            buttonsPanel.Controls.Add(_advancedButton);
            buttonsPanel.Controls.Add(_okButton);
            buttonsPanel.Controls.Add(_cancelButton);

            Controls.Add(_pagePanel);
            Controls.Add(_advancedPanel);
            Controls.Add(_descriptionLabel);
            Controls.Add(buttonsPanel);

            ClientSize = new Size(640, 420);
            _okButton.Left = buttonsPanel.Width - 166;
            _cancelButton.Left = buttonsPanel.Width - 84;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = _okButton;
            CancelButton = _cancelButton;

            _advancedButton.Click += (sender, e) => AdvencedClickHandler();
            _okButton.Click += OnOkClick;
        }

        /// <summary>
        /// The instances, source and target the page returned when the dialog was closed with OK.
        /// </summary>
        public ProviderDescriptor[] SelectedInstances { get; private set; }
        public String Source { get; private set; }
        public String Target { get; private set; }

        /// <summary>
        /// Shows the page in the dialog: the page is initialized with the request, and the title it
        /// returns and its description are the dialog's caption and header.
        /// </summary>
        public void InitControl(IFilesDashboardUC page, InitFilesDashbordUCRequest request)
        {
            _page = page;

            Control pageControl = (Control)page;
            pageControl.Dock = DockStyle.Fill;
            _pagePanel.Controls.Clear();
            _pagePanel.Controls.Add(pageControl);

            Text = page.InitFilesDashbordUC(request);
            _descriptionLabel.Text = page.GetDescription();
        }

        /// <summary>
        /// Opens or closes the page's advanced "Targets" panel; the panel's control is asked from the
        /// page the first time it is opened.
        /// </summary>
        public void AdvencedClickHandler()
        {
            if (_page == null) return;

            if (_advancedControl == null)
            {
                _advancedControl = _page.CreateAdvancedControl();
                if (_advancedControl == null) return;
                _advancedControl.Dock = DockStyle.Fill;
                _advancedPanel.Controls.Add(_advancedControl);
            }

            _advancedPanel.Visible = !_advancedPanel.Visible;
            _advancedButton.Text = _advancedPanel.Visible ? "Targets <<" : "Targets >>";
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            if (_page == null) return;
            if (!_page.Validate(new ValidateFilesDashboardUCRequest())) return;

            UcFilesDashboardResponse response = _page.GetFilesDashbordUCResponse();
            SelectedInstances = response.SelectedInstances;
            Source = response.Source;
            Target = response.Target;
            Tag = response.Tag;

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
