/*
 * Shows one suggested drill-down as an icon beside a link. The constructor loads the per-instance
 * icons and builds the controls, then SetUI fills the link text and icon from the rule. Navigation
 * rules show the parent record and field value when these are available, and otherwise the table
 * and column. Action rules show the action text and an icon chosen from install and permission
 * state. Text longer than 43 characters is cut at a word boundary, with the full text moved to a
 * tooltip, and a click raises DrillDownWithContextual with the index given at construction unless
 * the link was disabled.
 */
using CalnoRix.CommonLIB;
using CommonResources = paConsole.UI.Properties.Resources;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.StressSettings
{
    public partial class ucVirtualExpertLink : UserControl
    {
        /// <summary>
        /// Text up to 43 characters (40 plus room for "...") is shown whole; only longer text is
        /// cut to its first 40 characters.
        /// </summary>
        private const int MAX_ACTION_DESCRIPTION_LENGTH = 40;//max length of description is 40 char
        public const string UNAUTHORIZED_TOOLTIP = "You don't have the necessary permission to run this script.";
        public const string UNINSTALL_TOOLTIP = "This script must be downloaded and installed before you can run it.";
        public const string UNAUTHORIZED_DOWNLOAD_TOOLTIP = "This script must be downloaded and installed before you can run it. \r\n You don\'t have the permission to download and share Script Actions.";
        //desciption if too long must be chopped and '...' will be added
        private ToolTip _linkToolTip, _globalToolTip;
        private string _linkText;
        private int _linkLabelIndex;
        private bool _isAction;

        private bool _linkIsDisabled;
        public event EventHandler<VirtualExpertLink> DrillDownWithContextual;

        // The rule icons: navigation and action, set by the constructor, and the script status
        // icons, shared by every instance and set by the static constructor.
        private Image NavigationRuleImage;
        private Image ActionRuleImage;
        private static Image ActionUninstalledRuleImage;
        public static Image ActionNotInstallRuleImageSmall;
        public static Image ActionUnauthorizedRuleImage;

        private IContainer components = null;
        private TableLayoutPanel tabelLayout;
        private PictureBox pictureBox1;
        private LinkLabel linkLabel1;

        /// <summary>
        /// InitializeComponent must run before SetUI, which writes to pictureBox1 and linkLabel1;
        /// index is handed back unchanged in the click event.
        /// </summary>
        public ucVirtualExpertLink(SuggestedDrillDownEventArgs rule, int index)
        {
            NavigationRuleImage = CommonResources.NavigationRule;
            ActionRuleImage = CommonResources.ActionRule;
            InitializeComponent();
            _linkToolTip = new ToolTip();
            _globalToolTip = new ToolTip();
            _linkLabelIndex = index;
            SetUI(rule);
        }

        /// <summary>
        /// Loads the install and permission status icons once, for all instances.
        /// </summary>
        static ucVirtualExpertLink()
        {
            ActionUninstalledRuleImage = CommonResources.ActionNotInstall;
            ActionNotInstallRuleImageSmall = CommonResources.ActionNotInstall_16x16;
            ActionUnauthorizedRuleImage = CommonResources.UnauthorizedAction;
        }

        private void SetUI(SuggestedDrillDownEventArgs rule)
        {
            var drillDown = rule.To;
            _isAction = drillDown.IsActionRule;

            if (!_isAction)
            {
                pictureBox1.Image = NavigationRuleImage;
                // The null check must come first, because AppendParentRecordForDrilldown reads
                // ParentRecord; when it returns false, the text falls back to the form "TableName
                // (Column)".
                if (rule.ParentRecord == null || !AppendParentRecordForDrilldown(rule))
                {
                    linkLabel1.Text = drillDown.TableNameDisplay + " (" + drillDown.ColumnOrPreset + ")";
                }
            }
            else
            {
                // Null action text becomes empty so the Length check below cannot throw.
                linkLabel1.Text = drillDown.ExpertAction ?? "";
                SetExpertActionImage(drillDown);
            }

            // Keeps the uncut text so the tooltip can show it after the label is shortened.
            _linkText = linkLabel1.Text;
            if (linkLabel1.Text.Length > MAX_ACTION_DESCRIPTION_LENGTH + 3)
            {
                _globalToolTip.SetToolTip(tabelLayout, _linkText);
                linkLabel1.Text = ChopString(linkLabel1.Text);
            }

            // The link area is reset to the final, possibly shortened, text so the whole label is
            // clickable.
            linkLabel1.LinkArea = new LinkArea(0, linkLabel1.Text.Length);
        }

        private string ChopString(string str)
        {
            // Only called with text longer than 43 characters, so Remove(40) always has enough
            // characters to cut.
            string firstChunk = str.Remove(MAX_ACTION_DESCRIPTION_LENGTH).TrimEnd();
            int lastSpacePos = firstChunk.LastIndexOf(' ');
            // A space at index 0, or no space at all, falls through to a hard cut: the first 40
            // characters plus "...". With the last space at index 33, the result is the first 33
            // characters plus " ...".
            if (lastSpacePos > 0)
            {
                return firstChunk.TrimEnd().Substring(0, lastSpacePos) + " ...";
            }
            return firstChunk + "...";
        }

        /// <summary>
        /// Returns false only when the record has no display name, leaving the label unchanged;
        /// otherwise it sets the label text and returns true.
        /// </summary>
        private bool AppendParentRecordForDrilldown(SuggestedDrillDownEventArgs rule)
        {
            string parentCounterValueStr = string.Empty;
            if (rule.ParentField != null)
            {
                PerfCounter parentCounterValue = rule.ParentRecord.GetCounter(rule.ParentField.Name);
                if (parentCounterValue != null)
                {
                    // The value is formatted by the formatter named in the counter's paint style.
                    parentCounterValueStr = CalnoRix.ZalriVio.Schema.ConsoleSchemaFactory.CountersFormatterDictionary[parentCounterValue.paintStyle.FormatterName].ToDisplayString(parentCounterValue);
                }
            }

            string parentRecord = rule.ParentRecord.GetRecordDisplayName();

            if (string.IsNullOrEmpty(parentRecord))
            {
                return false;
            }

            // With no parent field or no counter value, the label is just the record name;
            // otherwise it reads "Record (Header = value)".
            if (string.IsNullOrEmpty(parentCounterValueStr))
            {
                linkLabel1.Text = parentRecord;
            }
            else
            {
                //display name must capture paren recod + field
                linkLabel1.Text = parentRecord + " (" + rule.ParentField.Header + " = " + parentCounterValueStr + ")";
            }
            return true;
        }

        /// <summary>
        /// Install state is checked first: an uninstalled action gets the not-installed icon, and
        /// it is disabled only if also unauthorized. An installed but unauthorized action gets the
        /// unauthorized icon and is disabled. Otherwise its own icon or the default is used.
        /// </summary>
        private void SetExpertActionImage(DrillDownToCell drillDown)
        {
            var expertActionImage = drillDown.ExpertActionImage;
            //if action is not installed - set "not installed" icon 
            if (!drillDown.IsExpertActionInstalled)
            {
                pictureBox1.Image = ActionUninstalledRuleImage;
                if (drillDown.IsExpertActionAuthorized)
                {
                    _linkToolTip.SetToolTip(pictureBox1, UNINSTALL_TOOLTIP);
                }
                else
                {
                    _linkToolTip.SetToolTip(pictureBox1, UNAUTHORIZED_DOWNLOAD_TOOLTIP);
                    DisableLinks();
                }

                return;
            }

            //action is not authorized - set authorization issue icon
            if (!drillDown.IsExpertActionAuthorized)
            {
                pictureBox1.Image = ActionUnauthorizedRuleImage;
                _linkToolTip.SetToolTip(pictureBox1, UNAUTHORIZED_TOOLTIP);
                DisableLinks();
                return;
            }

            //if action has its own icon - set
            if (expertActionImage != null)
            {
                // Zoom scales the action's own image to the box, overriding the designer's
                // CenterImage.
                pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
                pictureBox1.Image = expertActionImage;
            }
            else //set the default icon in other case
            {
                pictureBox1.Image = ActionRuleImage;
                return;
            }
        }

        /// <summary>
        /// Clicks still reach linkLabel1_LinkClicked; the flag makes that handler ignore them, and
        /// the gray colors mark the link as inactive.
        /// </summary>
        private void DisableLinks()
        {
            _linkIsDisabled = true;
            linkLabel1.ActiveLinkColor = linkLabel1.VisitedLinkColor = linkLabel1.LinkColor = Color.Gray;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_linkIsDisabled)
            {
                return;
            }
            // With no subscriber the click does nothing; IsAction tells the listener whether the
            // link was a navigation or an action rule.
            if (DrillDownWithContextual != null)
            {
                DrillDownWithContextual(this, new VirtualExpertLink() { Index = _linkLabelIndex, IsAction = _isAction });
            }
        }

        /// <summary>
        /// The designer container is disposed only on explicit disposal; the base class then
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a one-row table with the icon in column 0 and the link in column 1, both docked
        /// to fill, and wires the click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabelLayout = new TableLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.linkLabel1 = new LinkLabel();
            this.tabelLayout.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabelLayout
            // 
            this.tabelLayout.AutoSize = true;
            this.tabelLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tabelLayout.ColumnCount = 2;
            this.tabelLayout.ColumnStyles.Add(new ColumnStyle());
            this.tabelLayout.ColumnStyles.Add(new ColumnStyle());
            this.tabelLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tabelLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tabelLayout.Controls.Add(this.pictureBox1, 0, 0);
            this.tabelLayout.Controls.Add(this.linkLabel1, 1, 0);
            this.tabelLayout.Dock = DockStyle.Fill;
            this.tabelLayout.Location = new Point(0, 0);
            this.tabelLayout.Name = "tableLayoutPanel1";
            this.tabelLayout.RowCount = 1;
            this.tabelLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tabelLayout.Size = new Size(199, 29);
            this.tabelLayout.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.Location = new Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(23, 23);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = Color.Transparent;
            this.linkLabel1.DisabledLinkColor = Color.Gray;
            this.linkLabel1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabel1.LinkColor = Color.FromArgb(0, 120, 215);
            this.linkLabel1.Location = new Point(32, 5);
            this.linkLabel1.Margin = new Padding(3, 5, 3, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Padding = new Padding(0, 1, 0, 0);
            this.linkLabel1.Size = new Size(64, 16);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "linkLabel1";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // ucVirtualExpertLink
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabelLayout);
            this.Name = "ucVirtualExpertLink";
            this.Size = new Size(199, 29);
            this.tabelLayout.ResumeLayout(false);
            this.tabelLayout.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
